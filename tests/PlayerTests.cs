/*
 * Covers player behaviour driven by each player's stick and buttons: walking and turning, steering
 * its boat, picking up, carrying, dropping and delivering logs, boarding, dashing with its
 * cooldown and knockback, dash damage to boats, drowning, the paused state and the player colours.
 * Tests set the state field directly to reach boat and pause states without playing rounds. They
 * use LogAt, Repair and Press from the base to stage each case, and Engine.Run to let frames
 * update nearby targets and timers.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : SceneTest
{
    [Fact]
    public void The_left_stick_moves_and_turns_the_player_and_on_the_tide_steers_its_boat()
    {
        Load();
        Player one = Join(1);
        one.transform.position = new Vector3(-4, 1, -12);
        Input.SetAxis("LStick_X_P1", 1);
        Engine.Run(0.6f);
        // The player starts at y 1 and ends at y 0, so it is brought to ground height while it
        // runs toward +x.
        Assert.Equal(0, one.transform.position.y);
        Assert.True(one.transform.position.x > -3);
        Assert.True(one.anim.GetBool("Run"));
        Assert.Equal(1, one.controller.playerRotation.transform.forward.x, 3);

        // Setting ON_BOAT_MOVING directly makes the boat follow the player's x and z.
        one.state = PlayerState.ON_BOAT_MOVING;
        Engine.Run(0.2f);
        Input.SetAxis("LStick_X_P1", 0);
        Assert.Equal(one.transform.position.x, one.myBoat.transform.position.x);
        Assert.Equal(one.transform.position.z, one.myBoat.transform.position.z);
        // The stick points to +x, yet the boat's forward is -x here; in the PAUSED test below, the
        // same stick turns the boat to +x.
        Assert.Equal(-1, one.myBoat.transform.forward.x, 3);
    }

    [Fact]
    public void Button_one_beside_a_log_picks_it_up_and_forgets_one_out_of_reach()
    {
        Load();
        Player one = Join(1);
        // A log 3 units above is out of reach, so the press picks nothing up and the log still
        // exists.
        GameObject high = LogAt(one.transform.position + new Vector3(0, 3, 0));
        Press("Button_1_P1");
        Assert.Equal(PlayerState.NORMAL, one.state);
        Assert.True(high);

        GameObject log = LogAt(one.transform.position);
        Press("Button_1_P1");
        Assert.Equal(PlayerState.CARRYING, one.state);
        Assert.True(one.logs.activeSelf);
        // A log at the player is picked up: its object is destroyed, and the carried logs model is
        // shown instead.
        Assert.False(log);
    }

    [Fact]
    public void Logs_brought_to_the_own_boat_repair_it_up_to_three_and_elsewhere_fall()
    {
        Load();
        Player one = Join(1);
        TextMesh health = one.myBoat.boatHealthText;
        Assert.Equal(("0/3", Color.red), (health.text, health.color));
        // Each pass picks a log up and delivers it to the player's own boat; health goes 1 yellow,
        // 2 green, 3 green, and the fourth log is used up while health stays at 3/3.
        foreach ((string text, Color color) in new[] { ("1/3", Color.yellow), ("2/3", Color.green), ("3/3", Color.green), ("3/3", Color.green) })
        {
            LogAt(one.transform.position);
            Press("Button_1_P1");
            Press("Button_1_P1");
            Assert.Equal(PlayerState.NORMAL, one.state);
            Assert.False(one.logs.activeSelf);
            Assert.Equal((text, color), (health.text, health.color));
        }

        LogAt(one.transform.position);
        Press("Button_1_P1");
        // Moving 5 units away on z and running a frame leaves the boat behind, so the second press
        // drops the log as a single loose log.
        one.transform.position += new Vector3(0, 0, 5);
        Engine.Run(0.05f);
        Press("Button_1_P1");
        Assert.Equal(PlayerState.NORMAL, one.state);
        Assert.Single(Logs());
    }

    [Fact]
    public void Button_two_while_carrying_drops_a_log_above_the_player()
    {
        Load();
        Player one = Join(1);
        LogAt(one.transform.position);
        Press("Button_1_P1");
        Press("Button_2_P1");
        Assert.Equal(PlayerState.NORMAL, one.state);
        Assert.False(one.logs.activeSelf);
        // The dropped log appears 1.5 units above the player.
        Assert.Equal(one.transform.position + new Vector3(0, 1.5f, 0), Assert.Single(Logs()).transform.position);
    }

    [Fact]
    public void Button_one_boards_the_full_own_boat_and_steps_off_again()
    {
        Load();
        Player one = Join(1);
        Vector3 boat = one.myBoat.transform.position;
        // An unrepaired boat at 0/3 cannot be boarded.
        Press("Button_1_P1");
        Assert.Equal(PlayerState.NORMAL, one.state);

        Repair(one.myBoat);
        // Walking from a log to the boat leaves the log behind.
        Vector3 beside = one.transform.position;
        one.transform.position = LogAt(beside + new Vector3(0, 0, 5)).transform.position;
        Engine.Run(0.05f);
        one.transform.position = beside;
        Engine.Run(0.05f);
        Press("Button_1_P1");
        Assert.Equal(PlayerState.ON_BOAT, one.state);
        // Boarding puts the player at the boat's x and z at height 0.75, and stepping off leaves
        // it 1 unit along x at ground height.
        Assert.Equal(new Vector3(boat.x, 0.75f, boat.z), one.transform.position);

        Press("Button_1_P1");
        Assert.Equal(PlayerState.NORMAL, one.state);
        Assert.Equal(new Vector3(boat.x + 1, 0, boat.z), one.transform.position);
    }

    [Fact]
    public void Button_two_dashes_with_its_trail_then_waits_for_the_cooldown()
    {
        Load();
        Player one = Join(1);
        float startZ = one.transform.position.z;
        Press("Button_2_P1");
        Assert.Equal(PlayerState.DASHING, one.state);
        Assert.True(one.dashTrail.isPlaying);

        // 0.3 s ends the dash with the trail stopped, 4 to 8 units further on z; an immediate
        // second press fails because of the cooldown, but one 1.1 s after the first dash succeeds.
        Engine.Run(0.3f);
        Assert.Equal(PlayerState.NORMAL, one.state);
        Assert.False(one.dashTrail.isPlaying);
        Assert.InRange(one.transform.position.z - startZ, 4, 8);
        Press("Button_2_P1");
        Assert.Equal(PlayerState.NORMAL, one.state);

        Engine.Run(0.8f);
        Press("Button_2_P1");
        Assert.Equal(PlayerState.DASHING, one.state);
    }

    [Fact]
    public void A_dash_knocks_a_rival_back_and_damages_a_rival_boat()
    {
        Load();
        Player one = Join(1), two = Join(2);
        two.transform.position = one.transform.position + new Vector3(0, 0, 3);
        LogAt(two.transform.position);
        Press("Button_1_P2");
        Assert.Equal(PlayerState.CARRYING, two.state);

        Input.PressButton("Button_2_P1");
        // Frames run until player two leaves CARRYING, at most 100, so the test does not depend on
        // how long the dash takes to reach it.
        for (int frame = 0; frame < 100 && two.state == PlayerState.CARRYING; frame++) Engine.Run(0);
        Assert.Equal(PlayerState.COLLIDED, two.state);
        Assert.Equal(PlayerState.COLLIDED, one.state);
        // The hit player drops its carried log, leaving one log.
        Assert.Single(Logs());
        float hitZ = two.transform.position.z, dasherZ = one.transform.position.z;
        Engine.Run(0.4f);
        Assert.Equal(PlayerState.NORMAL, two.state);
        Assert.True(two.transform.position.z - hitZ > 2);
        // Over 0.4 s the hit player is pushed more than 2 units on z and recovers, while the
        // dasher stays in place.
        Assert.Equal(dasherZ, one.transform.position.z, 3);

        Boat rival = two.myBoat;
        Repair(rival);
        one.transform.position = rival.transform.position + new Vector3(0, 0, -4);
        // Running 0.6 s lets the dash cooldown expire before the dash at the repaired rival boat,
        // which drops it from 3/3 to 2/3 and adds a second log.
        Engine.Run(0.6f);
        Press("Button_2_P1");
        Engine.Run(0.3f);
        Assert.Equal("2/3", rival.boatHealthText.text);
        Assert.Equal(2, Logs().Length);
    }

    [Fact]
    public void A_boat_at_zero_drops_nothing_when_dashed_and_PlayerHit_drops_a_log_at_it()
    {
        Load();
        Player one = Join(1), two = Join(2);
        Boat rival = two.myBoat;
        one.transform.position = rival.transform.position + new Vector3(0, 0, -4);
        Engine.Run(0.05f);
        Press("Button_2_P1");
        Engine.Run(0.3f);
        // A boat already at 0/3 loses nothing and drops no log when dashed.
        Assert.Equal("0/3", rival.boatHealthText.text);
        Assert.Empty(Logs());

        // Called directly, PlayerHit drops a log at the boat's position even at zero health.
        rival.PlayerHit();
        Assert.Equal(rival.transform.position, Assert.Single(Logs()).transform.position);
    }

    [Fact]
    public void A_killed_player_drowns_then_lies_dead_and_still()
    {
        Load();
        Player one = Join(1);
        one.drowningTime = 0.3f;
        one.kill();
        Assert.Equal(PlayerState.DEAD, one.state);
        Assert.True(one.anim.GetBool("Drowning"));

        Vector3 at = one.transform.position;
        Input.SetAxis("LStick_X_P1", 1);
        // 0.5 s outlasts the 0.3 s drowning time, so Drowning turns into Dead, and stick input no
        // longer moves the player.
        Engine.Run(0.5f);
        Assert.False(one.anim.GetBool("Drowning"));
        Assert.True(one.anim.GetBool("Dead"));
        Assert.Equal(at, one.transform.position);
    }

    [Fact]
    public void A_paused_player_on_its_boat_turns_the_boat_and_moves()
    {
        Load();
        Player one = Join(1);
        // Unlike ON_BOAT_MOVING, a PAUSED player moves with the stick and its boat faces the stick
        // direction, +x.
        one.state = PlayerState.PAUSED;
        float startX = one.transform.position.x;
        Input.SetAxis("LStick_X_P1", 1);
        Engine.Run(0.05f);
        Assert.True(one.transform.position.x > startX);
        Assert.Equal(1, one.myBoat.transform.forward.x, 3);
    }

    [Fact]
    public void Each_player_wears_its_colour_and_starts_without_logs()
    {
        Load();
        Player two = Join(2);
        // Player two is red, with the glow pad at half alpha.
        Assert.Equal(new Color(1, 0, 0, 0.5f), two.boatGlowPad.GetComponent<SpriteRenderer>().color);
        Assert.Equal(Color.red, two.boatFlag.GetComponent<Renderer>().material.color);
        Assert.Equal(Color.red, two.accessories.GetComponent<Renderer>().material.color);
        Assert.False(two.logs.activeSelf);
    }
}
