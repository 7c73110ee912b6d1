/*
 * Runs the round loop for up to four players: a WAITING lobby, then alternating TIDAL and PLAY
 * rounds until at most one player is alive, then END. An IntervalTimer calls timerDone when a
 * round's deadline passes. timerDone calls endOfState, which advances gameState through
 * calculateNextState, spawns or clears resources, and rearms the timer with the next round's
 * length. Update adds players from joysticks and number keys while waiting and shows the
 * countdown. Once the opening tide's timer has fired, player 1's button leaves the lobby.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// TIDAL and PLAY alternate after WAITING, and END is left only by reloading scene 0.
    /// </summary>
    public enum GameState { WAITING, PLAY, TIDAL, END };

    /// <summary>
    /// All three arrays are indexed by playerNumber - 1. players is filled once in Start.
    /// activePlayers and livePlayers gain entries in addPlayer and lose them when a controller
    /// disconnects during WAITING, and livePlayers also loses players who are DEAD after the tide.
    /// </summary>
    private Player[] players;
    private Player[] activePlayers;
    private Player[] livePlayers;

    public Player player1;
    public Player player2;
    public Player player3;
    public Player player4;

    public GameState gameState;
    public GameObject gamePlane;
    public GameObject resourceTemplate;
    private float minZPos;
    private float maxZPos;
    private float minXPos;
    private float maxXPos;
    private bool isFirstRound;
    public TideController tideController;
    private int roundCount;
    /// <summary>
    /// World-space bounds of the plane's renderer, read once in Start; createResources picks spawn
    /// points inside them.
    /// </summary>
    public Bounds playableBounds;
    public IntervalTimer timer;
    public GameObject timerText;
    private GameObject[] endScreenUIs;

    public GameObject playerBlueWinnerImage;
    public GameObject playerRedWinnerImage;
    public GameObject playerGreenWinnerImage;
    public GameObject playerPurpleWinnerImage;

    public int tidalRoundDuration = 3;
    public int playRoundDuration = 4;
    public string tidalTimerText;
    public string playTimerText;

    /// <summary>
    /// Length of the opening tide before the lobby can be left, and also the closing window of a
    /// TIDAL or PLAY round in which Update moves the tide for the next round.
    /// </summary>
    private int TIDE_ANIMATION_TIME = 6;

    private void Start()
    {
        players = new Player[4];
        activePlayers = new Player[4];
        livePlayers = new Player[4];
        players[0] = player1;
        players[1] = player2;
        players[2] = player3;
        players[3] = player4;
        playableBounds = gamePlane.GetComponent<MeshRenderer>().bounds;
        isFirstRound = true;
        endScreenUIs = GameObject.FindGameObjectsWithTag("EndGameUI");
        foreach (GameObject endScreenUI in endScreenUIs)
        {
            endScreenUI.SetActive(false);
        }

        // The first deadline is TIDE_ANIMATION_TIME seconds away, and when it passes during
        // WAITING, timerDone only sets isTideActivated.
        timer.timerFinishedEvent += new IntervalTimer.TimerFinishedHandler(timerDone);
        timer.nextCall = DateTime.Now.AddSeconds(TIDE_ANIMATION_TIME);
        timer.startTimer();

        gameState = GameState.WAITING;
        tideController.ActivateTide();
        connectInitialControllers();
    }

    /// <summary>
    /// Becomes true only when the first deadline passes in WAITING; until then the lobby can't be
    /// left and Update keeps calling ActivateTide.
    /// </summary>
    private bool isTideActivated = false;

    private void Update()
    {
        if (gameState == GameState.WAITING)
        {
            var myJoysticks = Input.GetJoystickNames();
            // Joystick index i maps to player i + 1; an empty name means a disconnected
            // controller, which frees that slot. Entries past the fourth have no slot.
            for (int i = 0; i < myJoysticks.Length && i < activePlayers.Length; i++)
            {
                if (!string.IsNullOrEmpty(myJoysticks[i]))
                {
                    if (activePlayers[i] == null)
                    {
                        addPlayer(i + 1);
                    }
                }
                else
                {
                    activePlayers[i] = null;
                    livePlayers[i] = null;
                }
            }
        }

        // Index 1 of InputManager's arrays is player 1, so only player 1's button reloads the
        // first scene after the game ends.
        if (InputManager.inputMan.Button_1_Pressed[1] && gameState == GameState.END)
        {
            SceneManager.LoadScene(0);
        }


        if (Input.GetKeyDown(KeyCode.Q))
        {
            foreach (var joystickName in Input.GetJoystickNames())
            {
                print("joystick: " + joystickName);
            }
        }

        if (InputManager.inputMan.Button_1_Pressed[1] && gameState == GameState.WAITING)
        {
            if (isTideActivated)
            {
                endOfState();
            }
        }

        //Keyboard X-Box Controllers indepdendent of controller connection order

        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            addPlayer(1);
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            addPlayer(2);
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            addPlayer(3);
        }
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            addPlayer(4);
        }

        // Time left until the timer's deadline, used both for the countdown text and for the tide
        // window below.
        TimeSpan difference = timer.nextCall.Subtract(DateTime.Now);
        Text txt = timerText.GetComponent<Text>();
        if (gameState == GameState.PLAY || gameState == GameState.TIDAL)
        {
            string txtString = string.Empty;
            if(gameState == GameState.PLAY)
            {
                txtString = playTimerText;
            }
            else
            {
                txtString = tidalTimerText;
            }
            // Ceiling shows whole seconds rounded up, so 2.3 seconds left displays as 3.
            txt.text = txtString + Math.Ceiling(difference.TotalSeconds).ToString();
        }
        else
        {
            txt.text = string.Empty;
        }

        if(!isTideActivated && gameState == GameState.WAITING)
        {
            tideController.ActivateTide();
        } 
        else if (gameState == GameState.TIDAL && difference.TotalSeconds <= TIDE_ANIMATION_TIME && activePlayers.Length > 1)
        {
            tideController.DeactivateTide();
        }
        else if (gameState == GameState.PLAY && difference.TotalSeconds <= TIDE_ANIMATION_TIME)
        {
            tideController.ActivateTide();
        }

        // roundCount stays 0 until a PLAY round ends with two or more survivors, so until then the
        // start screen UI is looked up and hidden every frame after the lobby ends.
        if (roundCount < 1 && gameState != GameState.WAITING)
        {
            GameObject[] startScreenUIs = GameObject.FindGameObjectsWithTag("StartScreenUI");
            foreach (GameObject startScreenUI in startScreenUIs)
            {
                startScreenUI.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Joins a player for each joystick already connected at start, using the same index-to-player
    /// mapping as Update.
    /// </summary>
    private void connectInitialControllers()
    {
        var myJoysticks = Input.GetJoystickNames();
        for (int i = 0; i < myJoysticks.Length && i < players.Length; i++)
        {
            if (!string.IsNullOrEmpty(myJoysticks[i]))
            {
                addPlayer(i + 1);
            }
        }
    }

    private void addPlayer(int playerNum)
    {
        // playerNum runs from 1 to 4. The method activates the player and its boat's parent, then
        // stores the player in both activePlayers and livePlayers.
        Player player = players[playerNum - 1];
        player.gameObject.SetActive(true);
        player.myBoat.gameObject.transform.parent.gameObject.SetActive(true);
        activePlayers[playerNum - 1] = player;
        livePlayers[playerNum - 1] = player;
    }

    private void endOfState()
    {
        // The state is advanced first, so the switch acts on the state just entered. Entering
        // TIDAL clears resources, entering PLAY spawns them and calls boatCrashes on live players,
        // and entering END shows the winner.
        calculateNextState();
        int newTime = 10;
        switch (gameState)
        {
            case GameState.TIDAL:
                destroyResources();                
                newTime = tidalRoundDuration;
                break;
            case GameState.PLAY:
                createResources();                
                newTime = playRoundDuration;
                foreach(Player player in livePlayers)
                {
                    if(player)
                    {
                        player.boatCrashes();
                    }
                }
                break;
            case GameState.END:
                newTime = 10;
                Player winningPlayer = null;
                // The winner is the first joined player, in slot order, who isn't DEAD; if all
                // died, only the end UI shows and no winner image appears.
                foreach (Player player in activePlayers)
                {
                    if (player != null && player.state != PlayerState.DEAD)
                    {
                        winningPlayer = player;
                        break;
                    }
                }
                foreach (GameObject endScreenUI in endScreenUIs)
                {
                    endScreenUI.SetActive(true);
                }
                if (winningPlayer != null)
                {
                    print("winner not null");
                    foreach (GameObject endScreenUI in endScreenUIs)
                    {
                        endScreenUI.SetActive(true);
                        print("setting congrats");
                        endScreenUI.GetComponent<Text>().text = "Congratulations winner!";
                    }
                    // Player numbers 1 to 4 select blue, red, green and purple; any other number
                    // shows no image.
                    switch (winningPlayer.playerNumber)
                    {
                        case 1:
                            print("blue win");
                            playerBlueWinnerImage.SetActive(true);
                            break;
                        case 2:
                            print("red win");
                            playerRedWinnerImage.SetActive(true);
                            break;
                        case 3:
                            print("green win");
                            playerGreenWinnerImage.SetActive(true);
                            break;
                        case 4:
                            print("purple win");
                            playerPurpleWinnerImage.SetActive(true);
                            break;

                    }
                }

                break;
        }
        print("Game State: " + gameState);

        // Stopping before starting leaves a single tick coroutine running. In END the timer is
        // only stopped, so timerDone stops firing.
        if(gameState != GameState.END)
        {
            timer.stopTimer();
            timer.nextCall = DateTime.Now.AddSeconds(newTime);
            timer.startTimer();
        } else
        {
            timer.stopTimer();
        }

    }

    /// <summary>
    /// Called from the timer's tick coroutine when the deadline passes. In WAITING it only unlocks
    /// the lobby exit, which then waits for player 1's button; in the other states it advances the
    /// game.
    /// </summary>
    private void timerDone(object sender, EventArgs e)
    {
        switch (gameState)
        {
            case GameState.WAITING:
                isTideActivated = true;
                print("waiting ended");
                break;
            case GameState.TIDAL:
                print("tidal ended");
                break;
            case GameState.PLAY:
                print("play ended");
                break;
            case GameState.END:
                print("end ended. whut");
                break;
        }

        if(gameState != GameState.WAITING)
        {
            endOfState();
        }
    }

    private void calculateNextState()
    {
        // Finds players by tag, so only active player objects are visited, and each is expected to
        // carry a PlayerController.
        GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("Player");

        switch (gameState)
        {
            case GameState.WAITING:
                gameState = GameState.TIDAL;
                foreach (GameObject playerObject in gameObjects)
                {
                    Player player = playerObject.GetComponent<PlayerController>().player;
                    // Leaving the lobby puts every found player on a moving boat.
                    player.state = PlayerState.ON_BOAT_MOVING;
                }
                break;
            case GameState.TIDAL:
                if (isFirstRound)
                {
                    isFirstRound = false;
                }
                gameState = GameState.PLAY;
                break;

            case GameState.PLAY:
                foreach (GameObject playerObject in gameObjects)
                {
                    Player player = playerObject.GetComponent<PlayerController>().player;
                    // tideArrives settles each player's fate, and anyone DEAD afterwards is
                    // dropped from livePlayers.
                    player.tideArrives();

                    if (player.state == PlayerState.DEAD)
                    {
                        livePlayers[player.playerNumber - 1] = null;
                    }
                }

                gameState = GameState.TIDAL;
                print("live player count: " + getLivePlayerCount());
                // One or no survivors ends the game: for example, if 3 joined and 2 die this tide,
                // 1 is left and the state becomes END. Otherwise another TIDAL round follows and
                // roundCount rises.
                if (getLivePlayerCount() <= 1)
                {
                    gameState = GameState.END;
                }
                else
                {
                    roundCount++;
                }
                break;
            case GameState.END:
                break;
        }
    }

    private void createResources()
    {
        // Three per live player minus one, so 4 live players give 11 and 2 give 5; with none the
        // count is -1 and the loop does not run.
        int resourceCount = getLivePlayerCount() * 3 - 1;
        print("resourceCount: " + resourceCount);

        for (int i = 0; i < resourceCount; i++)
        {
            GameObject newObject = Instantiate(resourceTemplate);
            newObject.name = "Resource";
            newObject.tag = "Resource";
            bool isUnique = true;
            Vector3 spawnPosition = new Vector3();
            while(isUnique)
            {
                // X and Z come from the plane's bounds shrunk on each side by half its local
                // scale, so bounds -5..5 with scale 2 give -4..4; Y keeps the copy's own height.
                float nextX = UnityEngine.Random.Range(playableBounds.min.x + (gamePlane.transform.localScale.x / 2),
                        playableBounds.max.x - (gamePlane.transform.localScale.x / 2));
                float nextY = newObject.transform.position.y;
                print(nextY);
                float nextZ = UnityEngine.Random.Range(playableBounds.min.z + (gamePlane.transform.localScale.z / 2),
                        playableBounds.max.z - (gamePlane.transform.localScale.z / 2));
                spawnPosition = new Vector3(nextX, nextY, nextZ);
                isUnique = false;
            } 

            newObject.transform.position = spawnPosition;
            newObject.transform.parent = null;
            newObject.SetActive(true);
        }
    }


    private void destroyResources()
    {
        // Removes every active Resource-tagged object, including those spawned by boats.
        GameObject[] resources = GameObject.FindGameObjectsWithTag("Resource");
        foreach (GameObject resource in resources)
        {
            Destroy(resource);
        }
    }

    private int getLivePlayerCount()
    {
        int count = 0;
        // Counts the slots that test true; slots of dead or disconnected players hold null and are
        // skipped.
        foreach (Player player in livePlayers)
        {
            if (player)
            {
                count++;
            }
        }
        return count;
    }
}
