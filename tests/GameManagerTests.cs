/*
 * Checks the game manager's progress through the WAITING, TIDAL, PLAY and END states in a loaded
 * scene: players joining by controller or key, the start, the alternating rounds with their
 * countdown text and tide, the ending with or without a winner, the restart, and the Q key debug
 * print. Each test loads the scene through the SceneTest base, stages players with Join and button
 * presses, and advances simulated time with Engine.Run. It then reads the shared manager's fields
 * and the objects tagged for the start and end screens.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameManager.GameState;

public class GameManagerTests : SceneTest
{
    /// <summary>
    /// Reads the Text on the manager's timer object, which holds the round countdown string
    /// asserted below.
    /// </summary>
    private string TimerText() => game.timerText.GetComponent<Text>().text;

    [Fact]
    public void Controllers_and_keys_bring_players_in_and_an_emptied_slot_frees_its_player()
    {
        // A fifth controller entry has no slot.
        Load("Pad", "", "", "", "Pad");
        // Only the first joystick name is non-empty, so player 1 and its boat's parent are active
        // right after loading, while player 2 stays inactive.
        Assert.True(game.player1.gameObject.activeSelf);
        Assert.True(game.player1.myBoat.transform.parent.gameObject.activeSelf);
        Assert.False(game.player2.gameObject.activeSelf);
        // Adding a second pad and running one frame activates player 2, so joystick names are
        // rechecked during play and not only at load.
        Input.SetJoystickNames("Pad", "Pad");
        Engine.Run(0.05f);
        Assert.True(game.player2.gameObject.activeSelf);
        // Player 3 has no pad entry, so it comes in through Join instead.
        Join(3);
        Assert.True(game.player3.gameObject.activeSelf);
        Assert.True(game.player3.myBoat.transform.parent.gameObject.activeSelf);

        // Emptying the second name before the start frees player 2.
        Input.SetJoystickNames("Pad", "");
        // The first argument is the tidal round length and the second the play round length, so
        // 1.2 s carries the game just past the 1 s tidal round into play.
        StartGame(1, 10);
        Engine.Run(1.2f);
        // Players 1 and 3 are left in the game: 3 x 2 - 1 logs.
        Assert.Equal(PLAY, game.gameState);
        Assert.Equal(5, Logs().Length);
    }

    [Fact]
    public void Player_one_starts_the_game_only_after_the_opening_tide()
    {
        Load();
        Player one = Join(1), two = Join(2);
        // In WAITING a button press alone does not start the game, and the single start screen
        // object stays up.
        Press("Button_1_P1");
        Assert.Equal(WAITING, game.gameState);
        Assert.Single(GameObject.FindGameObjectsWithTag("StartScreenUI"));

        // Starting removes the start screen and puts both joined players on moving boats for the
        // opening tidal round.
        StartGame(10, 40);
        Assert.Equal(TIDAL, game.gameState);
        Assert.Empty(GameObject.FindGameObjectsWithTag("StartScreenUI"));
        Assert.Equal(PlayerState.ON_BOAT_MOVING, one.state);
        Assert.Equal(PlayerState.ON_BOAT_MOVING, two.state);
    }

    [Fact]
    public void Tidal_and_play_rounds_alternate_with_their_countdown_and_tide()
    {
        Load();
        Player one = Join(1), two = Join(2);
        StartGame(2, 2);
        Assert.Equal(TIDAL, game.gameState);
        // With a 2 s round the text shows the whole seconds left, and the tide stays inactive
        // through the tidal round.
        Assert.Equal("Tide goes out in 2", TimerText());
        Assert.False(game.tideController.active);

        // 2.2 s passes the 2 s tidal round, so play begins with the tide active and logs spawned.
        Engine.Run(2.2f);
        Assert.Equal(PLAY, game.gameState);
        Assert.Equal("Tide comes in 2", TimerText());
        Assert.True(game.tideController.active);
        Assert.NotEmpty(Logs());

        // Repairing both boats and pressing button one for each puts both players aboard, so both
        // survive when the 2 s play round ends.
        Repair(one.myBoat);
        Repair(two.myBoat);
        Press("Button_1_P1");
        Press("Button_1_P2");
        Engine.Run(2.2f);
        // Both survived, so another tidal round follows and the logs are cleared.
        Assert.Equal(TIDAL, game.gameState);
        // Only the prefix is checked, since the seconds for the next tidal round are not fixed by
        // this test.
        Assert.StartsWith("Tide goes out in ", TimerText());
        Assert.False(game.tideController.active);
        Assert.Empty(Logs());
        Assert.Equal(PlayerState.ON_BOAT_MOVING, one.state);
        Assert.Equal(PlayerState.ON_BOAT_MOVING, two.state);
    }

    [Fact]
    public void A_play_round_brings_logs_and_crashes_every_boat()
    {
        Load();
        Player one = Join(1), two = Join(2);
        StartGame(1, 10);
        // Boat one is repaired before play begins, yet the assertions below expect 0/3 on both
        // boats, so the play round crashes every boat whatever its health.
        Repair(one.myBoat);
        Engine.Run(1.2f);
        Assert.Equal(PLAY, game.gameState);
        GameObject[] logs = Logs();
        // Two players give 2 x 3 - 1 = 5 logs, all expected within 10 units of the origin on x and
        // z.
        Assert.Equal(5, logs.Length);
        foreach (GameObject log in logs)
        {
            Assert.InRange(log.transform.position.x, -10, 10);
            Assert.InRange(log.transform.position.z, -10, 10);
        }
        foreach (Player player in new[] { one, two })
        {
            Assert.Equal("0/3", player.myBoat.boatHealthText.text);
            Assert.Equal(PlayerState.NORMAL, player.state);
            // After the crash each player is back on foot, between 0.5 and 2 units from its boat.
            Assert.InRange(Vector3.Distance(player.transform.position, player.myBoat.transform.position), 0.5f, 2);
        }
    }

    [Fact]
    public void The_tide_drowns_all_but_the_boarded_player_who_wins()
    {
        Load();
        Player one = Join(1), two = Join(2);
        StartGame(1, 2);
        Engine.Run(1.2f);
        Repair(one.myBoat);
        Press("Button_1_P1");
        Assert.Equal(PlayerState.ON_BOAT, one.state);

        // 2.2 s ends the 2 s play round; player two, not aboard, drowns, and the boarded player
        // one wins and is set moving on its boat.
        Engine.Run(2.2f);
        Assert.Equal(END, game.gameState);
        Assert.Equal(PlayerState.ON_BOAT_MOVING, one.state);
        Assert.Equal(PlayerState.DEAD, two.state);
        GameObject endScreen = Assert.Single(GameObject.FindGameObjectsWithTag("EndGameUI"));
        Assert.Equal("Congratulations winner!", endScreen.GetComponent<Text>().text);
        // Player two wears red (see PlayerTests), so the blue image shown here belongs to player
        // one.
        Assert.True(game.playerBlueWinnerImage.activeSelf);
        Assert.False(game.playerRedWinnerImage.activeSelf);
    }

    [Fact]
    public void With_no_survivor_the_end_shows_no_winner_and_player_one_restarts()
    {
        Load();
        Join(1);
        StartGame(1, 1);
        // 2.5 s covers the 1 s tidal round and the 1 s play round; the lone player never boarded,
        // so no one survives.
        Engine.Run(2.5f);
        Assert.Equal(END, game.gameState);
        GameObject endScreen = Assert.Single(GameObject.FindGameObjectsWithTag("EndGameUI"));
        Assert.NotEqual("Congratulations winner!", endScreen.GetComponent<Text>().text);
        Assert.False(game.playerBlueWinnerImage.activeSelf);

        // The old references let the test check that the ended manager is destroyed on restart,
        // because UnityEngine.Object converts to false once destroyed, and that the same
        // InputManager instance carries over.
        InputManager input = InputManager.inputMan;
        GameManager ended = game;
        Press("Button_1_P1");
        Assert.False(ended);
        Assert.Equal(WAITING, GameScene.Manager.gameState);
        Assert.Single(GameObject.FindGameObjectsWithTag("StartScreenUI"));
        Assert.Same(input, InputManager.inputMan);
    }

    [Fact]
    public void Key_Q_prints_the_joystick_names()
    {
        Load("Pad A", "Pad B");
        // Console output is redirected to capture the print and is restored in finally, so a
        // failing frame cannot leave later tests writing into the StringWriter.
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            Input.PressKey(KeyCode.Q);
            Engine.Run(0);
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("joystick: Pad A", output.ToString());
        Assert.Contains("joystick: Pad B", output.ToString());
    }
}
