/*
 * Base class for scene tests. Load resets joystick names and the left-stick axes of four players,
 * loads scene 0, runs one zero-length frame and then reads the manager. The helpers press keys or
 * buttons, or add logs, and advance time by 0.05 seconds so each action takes effect. Load must
 * come before any helper that reads game.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-in engine is one world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the start's scene afresh and plays it through the stand-in's input, as a player would.
/// </summary>
public abstract class SceneTest
{
    protected GameManager game;

    protected void Load(params string[] joysticks)
    {
        Input.SetJoystickNames(joysticks);
        // Zeroes both stick axes for players 1 to 4 so values from an earlier test don't carry
        // over.
        for (int n = 1; n <= 4; n++)
        {
            Input.SetAxis("LStick_X_P" + n, 0);
            Input.SetAxis("LStick_Y_P" + n, 0);
        }
        SceneManager.RegisterScene(0, GameScene.Build);
        SceneManager.LoadScene(0);
        Engine.Run(0);
        game = GameScene.Manager;
    }

    protected Player Join(int number)
    {
        // Player n presses Alpha1 + n - 1, so 3 gives Alpha3; a number outside 1 to 4 throws on
        // the array index.
        Input.PressKey(KeyCode.Alpha1 + number - 1);
        Engine.Run(0.05f);
        return new[] { game.player1, game.player2, game.player3, game.player4 }[number - 1];
    }

    protected static void Press(string button)
    {
        Input.PressButton(button);
        Engine.Run(0.05f);
    }

    protected GameObject LogAt(Vector3 position)
    {
        GameObject log = Object.Instantiate(game.resourceTemplate);
        // The tag lets Logs find this clone.
        log.tag = "Resource";
        log.transform.position = position;
        log.SetActive(true);
        Engine.Run(0.05f);
        return log;
    }

    protected static GameObject[] Logs() => GameObject.FindGameObjectsWithTag("Resource");

    protected static void Repair(Boat boat)
    {
        for (int i = 0; i < 3; i++) boat.Repair();
    }

    /// <summary>Player 1's button once the opening tide animation is over.</summary>
    protected void StartGame(int tidalRoundDuration, int playRoundDuration)
    {
        // The durations are set before time advances, so they are already in place when player 1's
        // button starts the game.
        game.tidalRoundDuration = tidalRoundDuration;
        game.playRoundDuration = playRoundDuration;
        Engine.Run(6.2f);
        Press("Button_1_P1");
    }
}
