/*
 * Lets a player steer their own boat with the stick, but only while the player is PAUSED and both
 * isOnBoat and CheckOnBoat hold. The boat turns to match the stick direction, and this object
 * moves through its CharacterController using the same walking rules as PlayerController.
 */
using UnityEngine;

public class PlayerAndBoatController : MonoBehaviour {

	static Vector3 STATIONARY = Vector3.zero;

	public Player player;
	public Boat boat;

	private int playerNumber;

	public GameObject playerRotation;
	public float speed = 10f;
	public float gravity = 20f;
	public LayerMask stoppingMask;
	public Vector3 dashDirection;

	[HideInInspector]
	public Vector3 hazardPushForce;

	private float LStickX;
	private float LStickY;
	private bool Button_1;
	private bool running;
	Vector3 moveDirection = STATIONARY;
	CharacterController controller;
	private float speedAdjusted;

	private float speedAtSwitch;
	private float minimumSpeed;
	
	private bool useSpeedLerp;
	private float speedLerpTime;
	private float currentSpeedLerpTime;
	
	private float collisionTime = 0.15f;

	private bool enemyBlocking;
	private bool enemyBlockingPreviousFrame;

	private float movementThreshold = 0.25f;

	private void Start()
	{
		playerNumber = player.playerNumber;
		controller = GetComponent<CharacterController>();

		speedAdjusted = speed;

		speedLerpTime = 0.35f;
		minimumSpeed = 5f;

		LStickX = 0;
		LStickY = 0;
		Button_1 = false;
	}

	private void Update()
	{
		PlayerState state = player.state;

		// All three conditions must hold in the same frame, or nothing moves.
		if (state == PlayerState.PAUSED && player.isOnBoat() && player.CheckOnBoat())
		{
			MoveNormally();
		}
	}

	void MoveNormally()
	{
		LStickX = InputManager.inputMan.LStickX[playerNumber];
		LStickY = InputManager.inputMan.LStickY[playerNumber];

		//rotate the player
		if ((Mathf.Abs(LStickX) >= movementThreshold || Mathf.Abs(LStickY) >= movementThreshold))
		{
			playerRotation.transform.rotation = InputManager.inputMan.LStickRotation[playerNumber];
			// The boat copies the player's facing directly, with no 180-degree turn.
			boat.transform.rotation = playerRotation.transform.rotation;
		}

		// In the air the last horizontal velocity is kept and only gravity builds up.
		if (controller.isGrounded)
		{
			moveDirection = new Vector3(LStickX, 0, LStickY);
			moveDirection = transform.TransformDirection(moveDirection);

			moveDirection += hazardPushForce;

			moveDirection *= speedAdjusted;
		}

		moveDirection.y -= gravity * Time.deltaTime;

		controller.Move(moveDirection * Time.deltaTime);
	}
}
