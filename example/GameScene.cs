/*
 * Builds scene 0 in code: Program registers Build with SceneManager, which calls it whenever that
 * scene loads, and Build creates the objects, adds components and sets the fields that the game's
 * scripts read. The tide comes before the GameManager, which takes its TideController. The hidden
 * Log comes before the player loop, which hands it to every boat and player as their template.
 * Docks and player bodies are left inactive, so the engine sends them no messages until they are
 * activated.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part of the game's scene: the objects, components and field values that the Unity
/// scene would hold, built in code.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Set by each Build, so after a scene reload it points at the new manager.
    /// </summary>
    public static GameManager Manager;

    /// <summary>
    /// With a null or destroyed parent, Object's bool conversion is false and the object stays a
    /// root at the origin.
    /// </summary>
    private static GameObject Make(string name, GameObject parent = null)
    {
        var made = new GameObject(name);
        if (parent)
        {
            // Parenting and then copying the position starts the child at its parent. Transforms
            // here hold world positions, so without the copy a Boat would sit at (0, 0, 0) instead
            // of at its dock's (-5, 0, -12).
            made.transform.parent = parent.transform;
            made.transform.position = parent.transform.position;
        }
        return made;
    }

    private static GameObject MakeAt(string name, float x, float z)
    {
        GameObject made = Make(name);
        made.transform.position = new Vector3(x, 0, z);
        return made;
    }

    private static GameObject MakeHidden(string name)
    {
        GameObject made = Make(name);
        made.SetActive(false);
        return made;
    }

    public static void Build()
    {
        Make("InputManager").AddComponent<InputManager>();

        GameObject tide = Make("Tide");
        var tideController = tide.AddComponent<TideController>();
        tideController.generatateCollisions = true;
        tideController.waterCollisionMesh = new Mesh();
        tide.AddComponent<TideAnimateUV>();
        GameObject tideAnimation = Make("TideAnimation", tide);
        tideAnimation.AddComponent<Animator>();
        GameObject blender = Make("Blender", tideAnimation);
        blender.AddComponent<Animator>();
        GameObject blocks = Make("WaterBlocks", Make("Sea", blender));
        // Gives x = 30, 32 and 34, replacing the position that Make copied from WaterBlocks.
        for (int i = 0; i < 3; i++)
        {
            // Out at sea, away from the plane and the boats.
            Make("WaterBlock", blocks).transform.position = new Vector3(30 + 2 * i, 0, 0);
        }
        Make("Shore", blender);
        Make("WaterTop", blender).AddComponent<MeshRenderer>();

        Make("StartScreen").tag = "StartScreenUI";
        GameObject endScreen = Make("EndScreen");
        endScreen.tag = "EndGameUI";
        endScreen.AddComponent<Text>();

        GameObject game = Make("GameManager");
        GameManager manager = Manager = game.AddComponent<GameManager>();
        manager.timer = game.AddComponent<IntervalTimer>();
        manager.tideController = tideController;
        manager.gamePlane = Make("Plane");
        manager.gamePlane.transform.localScale = new Vector3(2, 1, 2);
        // Bounds turns this into min (-10, 0, -10) and max (10, 0, 10), so the boats at z = -12
        // and 12 lie outside it.
        manager.gamePlane.AddComponent<MeshRenderer>().bounds = new Bounds(Vector3.zero, new Vector3(20, 0, 20));
        // Being inactive, the template gets no Update or trigger messages itself. Instantiate's
        // copies take its inactive flag, so each copy stays hidden until it is activated.
        GameObject log = manager.resourceTemplate = MakeHidden("Log");
        log.AddComponent<Resource>();
        log.AddComponent<Collider>();
        manager.timerText = Make("TimerText");
        manager.timerText.AddComponent<Text>();
        manager.tidalTimerText = "Tide goes out in ";
        manager.playTimerText = "Tide comes in ";
        manager.tidalRoundDuration = 10;
        manager.playRoundDuration = 40;
        manager.playerBlueWinnerImage = MakeHidden("BlueWinnerImage");
        manager.playerRedWinnerImage = MakeHidden("RedWinnerImage");
        manager.playerGreenWinnerImage = MakeHidden("GreenWinnerImage");
        manager.playerPurpleWinnerImage = MakeHidden("PurpleWinnerImage");

        // Indexed by player number minus one, in the same order as the winner images: blue, red,
        // green, purple.
        Color[] colors = { new Color(0, 0, 1, 1), new Color(1, 0, 0, 1), new Color(0, 1, 0, 1), new Color(0.5f, 0, 0.5f, 1) };
        var players = new Player[4];
        for (int n = 1; n <= 4; n++)
        {
            // The boats lie on the shore, outside the plane where the logs fall.
            float x = n % 2 == 1 ? -5 : 5, z = n <= 2 ? -12 : 12;
            GameObject dock = MakeAt("Boat " + n, x, z);
            var boat = Make("Boat", dock).AddComponent<Boat>();
            // The body's CharacterController keeps the default radius 0.5 and starts 1 unit away,
            // which is under the sum of 2. The two therefore touch from the first frame in which
            // both are active.
            boat.gameObject.AddComponent<Collider>().radius = 1.5f;
            boat.resourceTemplate = log;
            boat.MAXHEALTH = 3;
            boat.ui = Make("BoatUI", dock);
            boat.boatHealthText = boat.ui.AddComponent<TextMesh>();
            boat.glowPad = Make("GlowPad", boat.gameObject);
            // Also hides Boat, BoatUI and GlowPad, since activeInHierarchy checks every parent.
            dock.SetActive(false);

            GameObject body = MakeAt("Player " + n, x + 1, z);
            body.tag = "Player";
            Player player = players[n - 1] = body.AddComponent<Player>();
            var controller = body.AddComponent<PlayerController>();
            var boatController = body.AddComponent<PlayerAndBoatController>();
            body.AddComponent<CharacterController>();
            player.anim = body.AddComponent<Animator>();
            player.audioSource = body.AddComponent<AudioSource>();
            player.dashCooldownTimer = body.AddComponent<Timer>();
            player.playerNumber = n;
            player.color = colors[n - 1];
            player.myBoat = boat;
            player.resourceTemplate = log;
            player.controller = controller;
            boat.myPlayer = player;
            controller.player = boatController.player = player;
            boatController.boat = boat;
            controller.playerRotation = boatController.playerRotation = Make("PlayerRotation", body);
            player.logs = Make("Logs", body);
            player.dashTrail = Make("DashTrail", body).AddComponent<ParticleSystem>();
            player.boatGlowPad = Make("BoatGlowPad", body);
            player.boatGlowPad.AddComponent<SpriteRenderer>();
            player.playerGlowPad = Make("PlayerGlowPad", body);
            player.boatFlag = Make("BoatFlag", body);
            player.accessories = Make("Accessories", body);
            foreach (GameObject part in new[] { player.playerGlowPad, player.boatFlag, player.accessories })
            {
                part.AddComponent<MeshRenderer>();
            }
            // Blank placeholders: there is no sound here.
            player.audioDash = new AudioClip();
            player.audioHit = new AudioClip();
            player.audioWalk = new AudioClip();
            player.audioGather = new AudioClip();
            player.audioDrop = new AudioClip();
            player.audioDrown = new AudioClip();
            // Program.Show prints a player only while this body is active.
            body.SetActive(false);
        }
        manager.player1 = players[0];
        manager.player2 = players[1];
        manager.player3 = players[2];
        manager.player4 = players[3];
    }
}
