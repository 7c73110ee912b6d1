/*
 * Registers GameScene.Build as scene 0 and loads it at once, since no frame is running yet. It
 * then turns each line of standard input into a command and runs it, until the input ends. Read
 * only parses, returning a closure or null, so a bad line does nothing but print the help. The
 * closures feed the Input stub, run frames through Engine, or print the scene with Show.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: loads the game's scene as build index 0, then reads the players' input as typed
/// commands, one a line, until the input ends.
/// </summary>
public static class Program
{
    private const string Commands = @"commands:
  joystick N NAME   controller N (from 1) is connected under NAME; 'joystick N' alone: its slot is empty
  key NAME          that key (Alpha1 to Alpha4, Q) is pressed in the next frame
  button NAME       that button (e.g. Button_1_P1, Button_2_P3) is pressed in the next frame
  axis NAME VALUE   that axis (e.g. LStick_X_P1) holds VALUE until changed
  wait SECONDS      runs the frames for that long
  show              prints what the screen would show";

    public static void Main()
    {
        SceneManager.RegisterScene(0, GameScene.Build);
        SceneManager.LoadScene(0);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Action command;
            try
            {
                // A missing word gives IndexOutOfRangeException and an unknown key name gives
                // ArgumentException. A malformed number gives FormatException, and a slot outside
                // int range gives OverflowException. Each of these prints the help instead.
                command = Read(words);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is OverflowException)
            {
                command = null;
            }
            if (command == null)
            {
                Console.WriteLine(Commands);
            }
            else
            {
                command();
            }
        }
    }

    private static Action Read(string[] words)
    {
        switch (words[0])
        {
            case "joystick":
                // Controllers count from 1. 'joystick 0' gives slot -1, and names[-1] throws
                // ArgumentOutOfRangeException, an ArgumentException, so the help is printed. The
                // list is padded with empty names, so 'joystick 3 Pad' on an empty list gives "",
                // "", "Pad".
                int slot = int.Parse(words[1]) - 1;
                var names = new List<string>(Input.GetJoystickNames());
                while (names.Count <= slot) names.Add("");
                // The rest of the line is the name, with its words joined by single spaces. With
                // no more words the name is empty, which leaves the slot empty.
                names[slot] = string.Join(" ", words, 2, words.Length - 2);
                return () => Input.SetJoystickNames(names.ToArray());
            case "key":
                KeyCode key = Enum.Parse<KeyCode>(words[1]);
                return () => Input.PressKey(key);
            case "button":
                string button = words[1];
                return () => Input.PressButton(button);
            case "axis":
                // Invariant culture reads '0.5' the same whatever the machine's culture.
                float value = float.Parse(words[2], CultureInfo.InvariantCulture);
                string axis = words[1];
                return () => Input.SetAxis(axis, value);
            case "wait":
                float seconds = float.Parse(words[1], CultureInfo.InvariantCulture);
                // Engine.Run runs at least one frame, even for 0 or a negative time.
                return () => Engine.Run(seconds);
            case "show":
                return Show;
            default:
                return null;
        }
    }

    private static void Show()
    {
        GameManager manager = GameScene.Manager;
        Console.WriteLine($"game: {manager.gameState}; timer: \"{manager.timerText.GetComponent<Text>().text}\"; tide: {(manager.tideController.active ? "active" : "inactive")}");
        foreach (Player player in new[] { manager.player1, manager.player2, manager.player3, manager.player4 })
        {
            // Checks the body's own flag; GameScene builds every body inactive.
            if (!player.gameObject.activeSelf) continue;
            TextMesh health = player.myBoat.boatHealthText;
            Console.WriteLine($"player {player.playerNumber}: {player.state} at {player.transform.position}{(player.logs.activeSelf ? ", carrying logs" : "")}; " +
                $"boat {health.text} ({ColorName(health.color)}) at {player.myBoat.transform.position}");
        }
        // Both tag searches return only active objects, so the end screen's text is printed only
        // while that screen is active.
        foreach (GameObject log in GameObject.FindGameObjectsWithTag("Resource"))
        {
            Console.WriteLine($"log at {log.transform.position}");
        }
        foreach (GameObject endScreen in GameObject.FindGameObjectsWithTag("EndGameUI"))
        {
            Console.WriteLine($"end screen: \"{endScreen.GetComponent<Text>().text}\"");
        }
        foreach (GameObject image in new[] { manager.playerBlueWinnerImage, manager.playerRedWinnerImage, manager.playerGreenWinnerImage, manager.playerPurpleWinnerImage })
        {
            if (image.activeSelf) Console.WriteLine($"winner image: {image.name}");
        }
    }

    private static string ColorName(Color color)
    {
        // Compares all four components exactly, since Color has no Equals of its own. (1, 0, 0, 1)
        // prints red, while (1, 0, 0, 0.5) prints no colour.
        return color.Equals(Color.red) ? "red" : color.Equals(Color.yellow) ? "yellow" : color.Equals(Color.green) ? "green" : "no colour";
    }
}
