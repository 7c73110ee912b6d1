using UnityEngine;

public class InputManager : MonoBehaviour
{
    /// <summary>
    /// Single instance kept across scene loads; later copies destroy themselves in Awake.
    /// </summary>
    public static InputManager inputMan;
    [HideInInspector] public bool[] usingDpad;
    [HideInInspector] public bool[] holdingDpad;
    [HideInInspector] public string[] Dpad_X;
    [HideInInspector] public string[] Dpad_Y;
    [HideInInspector] public float[] DpadX;
    [HideInInspector] public float[] DpadY;


    [HideInInspector] public bool[] Button_1_Pressed;
    [HideInInspector] public bool[] Button_2_Pressed;


    [HideInInspector] public bool[] usingLThumbStick;
    [HideInInspector] public bool[] holdingLThumbStick;
    [HideInInspector] public string[] LStick_X;
    [HideInInspector] public string[] LStick_Y;
    [HideInInspector] public float[] LStickX;
    [HideInInspector] public float[] LStickY;
    [HideInInspector] public Quaternion[] LStickRotation;

    [HideInInspector] public bool[] usingRThumbStick;
    [HideInInspector] public bool[] holdingRThumbStick;
    [HideInInspector] public string[] RStick_X;
    [HideInInspector] public string[] RStick_Y;
    [HideInInspector] public float[] RStickX;
    [HideInInspector] public float[] RStickY;
    [HideInInspector] public Quaternion[] RStickRotation;

    [HideInInspector] public string[] Button_0;    //A Button or Cross Button or Square Button
    [HideInInspector] public string[] Button_1;    //B Button or Circle button or X Button
    [HideInInspector] public string[] Button_2;    //X Button or Square button or triangle Button
    [HideInInspector] public string[] Button_3;    //Y Button or Triangle or circle Button
    [HideInInspector] public string[] Button_4;    //LB or L1 Button
    [HideInInspector] public string[] Button_5;    //RB or R1 Button
    [HideInInspector] public string[] Button_6;    //LT or L2 Button
    [HideInInspector] public string[] Button_7;    //RT or R2 Button
    [HideInInspector] public string[] Share;    //Share Button
    [HideInInspector] public string[] Pause;    //Pause Button
    [HideInInspector] public string[] Button_10;    //LThumbStick Click
    [HideInInspector] public string[] Button_11;    //RThumbStick Click
    [HideInInspector] public string[] Button_12;    //Touchpad Click
    [HideInInspector] public string[] Button_13;    //Touchpad Tap


    void Awake()
    {
        if (InputManager.inputMan == null)
        {
            DontDestroyOnLoad(this.gameObject);
            InputManager.inputMan = this;
        }
        else
        {
            if (InputManager.inputMan != this)
            {
                Destroy(this.gameObject);
            }
        }
    }

    void Start()
    {
        // Arrays are sized 5 so players 1 to 4 index directly; index 0 is left unset.
        int maxPlayers = 5; //0 is null, 1-4 are Players

        usingDpad = new bool[maxPlayers];
        holdingDpad = new bool[maxPlayers];
        Dpad_X = new string[maxPlayers];
        Dpad_Y = new string[maxPlayers];
        DpadX = new float[maxPlayers];
        DpadY = new float[maxPlayers];

        usingLThumbStick = new bool[maxPlayers];
        holdingLThumbStick = new bool[maxPlayers];
        LStick_X = new string[maxPlayers];
        LStick_Y = new string[maxPlayers];
        LStickX = new float[maxPlayers];
        LStickY = new float[maxPlayers];
        LStickRotation = new Quaternion[maxPlayers];


        usingRThumbStick = new bool[maxPlayers];
        holdingRThumbStick = new bool[maxPlayers];
        RStick_X = new string[maxPlayers];
        RStick_Y = new string[maxPlayers];
        RStickX = new float[maxPlayers];
        RStickY = new float[maxPlayers];
        RStickRotation = new Quaternion[maxPlayers];

        Button_0 = new string[maxPlayers];
        Button_1 = new string[maxPlayers];
        Button_2 = new string[maxPlayers];
        Button_3 = new string[maxPlayers];
        Button_4 = new string[maxPlayers];
        Button_5 = new string[maxPlayers];
        Button_6 = new string[maxPlayers];
        Button_7 = new string[maxPlayers];
        Share = new string[maxPlayers];
        Pause = new string[maxPlayers];
        Button_10 = new string[maxPlayers];
        Button_11 = new string[maxPlayers];
        Button_12 = new string[maxPlayers];
        Button_13 = new string[maxPlayers];

        Button_1_Pressed = new bool[maxPlayers];
        Button_2_Pressed = new bool[maxPlayers];


        for (int i = 1; i < maxPlayers; i++)
        {
            // Builds axis and button names like "Dpad_X_P1"; each must exist in the Unity Input
            // settings or the Input calls throw.
            Dpad_X[i] = "Dpad_X_P" + i;
            Dpad_Y[i] = "Dpad_Y_P" + i;
            DpadX[i] = 0;
            DpadY[i] = 0;

            LStick_X[i] = "LStick_X_P" + i;
            LStick_Y[i] = "LStick_Y_P" + i;
            LStickX[i] = 0;
            LStickY[i] = 0;
            LStickRotation[i] = new Quaternion(0, 0, 0, 1);        //identity quaternion (0, 0, 0, 1) means it's centered and no rotation.

            RStick_X[i] = "RStick_X_P" + i;
            RStick_Y[i] = "RStick_Y_P" + i;
            RStickX[i] = 0;
            RStickY[i] = 0;
            RStickRotation[i] = new Quaternion(0, 0, 0, 1);        //identity quaternion (0, 0, 0, 1) means it's centered and no rotation.

            Button_0[i] = "Button_0_P" + i;
            Button_1[i] = "Button_1_P" + i;
            Button_2[i] = "Button_2_P" + i;
            Button_3[i] = "Button_3_P" + i;
            Button_4[i] = "Button_4_P" + i;
            Button_5[i] = "Button_5_P" + i;
            Button_6[i] = "Button_6_P" + i;
            Button_7[i] = "Button_7_P" + i;
            Share[i] = "Button_8_P" + i;
            Pause[i] = "Button_9_P" + i;         //9 is pause button (options button) on PS4, 7 is options button on xbox one controller. Unsure if applies to Windows & Mac.
            Button_10[i] = "Button_10_P" + i;
            Button_11[i] = "Button_11_P" + i;
            Button_12[i] = "Button_12_P" + i;
            Button_13[i] = "Button_13_P" + i;

            Button_1_Pressed[i] = false;
            Button_2_Pressed[i] = false;
        }
    }


    void Update()
    {
        // Polls players 1 to 4 every frame; index 0 is never read.
        for (int i = 1; i < 5; i++)
        {
            GetJoystickMovement(i);
        }
    }

    private void GetJoystickMovement(int i)  //Call in Update
    {
        ///Getting current DpadX and Y
        DpadX[i] = Input.GetAxis(Dpad_X[i]);
        DpadY[i] = Input.GetAxis(Dpad_Y[i]);

        ///Setting Dpad Hold Bool
        if (usingDpad[i])
            holdingDpad[i] = true;
        else
            holdingDpad[i] = false;

        if ((DpadX[i] != 0) || (DpadY[i] != 0))
        {
            usingDpad[i] = true;
        }

        if ((DpadX[i] == 0) && (DpadY[i] == 0))
        {
            usingDpad[i] = false;
        }





        ///Getting current LStickX and Y
        LStickX[i] = Input.GetAxis(LStick_X[i]);
        LStickY[i] = Input.GetAxis(LStick_Y[i]);

        ///Setting LStick Hold Bool
        if (usingLThumbStick[i])
            holdingLThumbStick[i] = true;
        else
            holdingLThumbStick[i] = false;

        ///Getting Rotation to use with LStick moves
        if ((LStickX[i] != 0) || (LStickY[i] != 0))
        {
            usingLThumbStick[i] = true;
            // Atan2(x, y) gives a heading measured from forward (+y) toward +x, turned into
            // degrees around the vertical axis; stick (1, 0) gives 90.
            LStickRotation[i] = Quaternion.Euler(new Vector3(0, Mathf.Atan2(LStickX[i], LStickY[i]) * 180f / Mathf.PI, 0));
        }

        if ((LStickX[i] == 0) && (LStickY[i] == 0))
        {
            usingLThumbStick[i] = false;
            // A centered stick resets to the identity rotation rather than keeping the last
            // heading.
            LStickRotation[i] = new Quaternion(0, 0, 0, 1);
        }




        ///Getting current RStickX and Y
        RStickX[i] = Input.GetAxis(RStick_X[i]);
        RStickY[i] = Input.GetAxis(RStick_Y[i]);

        ///Setting RStick Hold Bool
        if (usingRThumbStick[i])
            holdingRThumbStick[i] = true;
        else
            holdingRThumbStick[i] = false;

        ///Getting Rotation to use with RStick moves (Spining players as they move with RStick)
        if ((RStickX[i] != 0) || (RStickY[i] != 0))
        {
            usingRThumbStick[i] = true;
            RStickRotation[i] = Quaternion.Euler(new Vector3(0, Mathf.Atan2(RStickX[i], RStickY[i]) * 180f / Mathf.PI, 0));
        }

        if ((RStickX[i] == 0) && (RStickY[i] == 0))
        {
            usingRThumbStick[i] = false;
            RStickRotation[i] = new Quaternion(0, 0, 0, 1);
        }

        ///Check button 1
        if (Input.GetButtonDown(Button_1[i]))
            Button_1_Pressed[i] = true;
        else
            Button_1_Pressed[i] = false;
        ///Check button 2
        if (Input.GetButtonDown(Button_2[i]))
            Button_2_Pressed[i] = true;
        else
            Button_2_Pressed[i] = false;
    }
}
