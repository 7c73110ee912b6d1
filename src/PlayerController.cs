/*
 * Moves a player's CharacterController each frame according to Player.state. It walks and carries
 * from the stick, repeats a stored velocity while dashing or knocked back, and in ON_BOAT_MOVING
 * drags the player's boat along. Dash and Hit set moveDirection and start coroutines that hold
 * DASHING or COLLIDED for a fixed time. Those coroutines restore NORMAL only if nothing else
 * changed the state in the meantime.
 */
using System.Collections;
using UnityEngine;

public class PlayerController : MonoBehaviour {

	static Vector3 STATIONARY = Vector3.zero;

	public Player player;
	private int playerNumber;
	
	public GameObject playerRotation;
	public float speed = 10f;
	public float speedDash = 30f;
	public float speedCarry = 10f;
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
	
	private bool dashing;
	/// <summary>
	/// Seconds a dash lasts.
	/// </summary>
	private float dashTime = 0.2f;
	/// <summary>
	/// Seconds a knockback lasts.
	/// </summary>
	private float collisionTime = 0.25f;

	private bool enemyBlocking;
	private bool enemyBlockingPreviousFrame;

	private float movementThreshold = 0.25f;
	/// <summary>
	/// Knockback speed is the incoming direction divided by this.
	/// </summary>
	private float dashCollisionModifier = 1.5f;

	private void Start()
	{
		playerNumber = player.playerNumber;
		controller = GetComponent<CharacterController>();
		hazardPushForce = Vector3.zero;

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

		switch (state)
		{
		case PlayerState.NORMAL:
			MoveNormally();
			break;
		case PlayerState.DASHING:
			MoveDash();
			break;
		case PlayerState.CARRYING:
			// Set again every carrying frame; drop and deposit clear it.
			player.anim.SetBool("Carrying", true);
			MoveCarry();
			break;
		case PlayerState.COLLIDED:
			MoveCollided();
			break;
		case PlayerState.ON_BOAT:
			break;
		case PlayerState.ON_BOAT_MOVING:
			MoveTidal();
			break;
		case PlayerState.PAUSED:
			// Player can't be modified by this point
			break;
		case PlayerState.DEAD:
			player.anim.SetBool("Run", false);
			break;
		default:
			player.anim.SetTrigger("Idle");
			MoveNormally();
			break;
		}
	}

	private void MoveCarry()
	{
		MoveNormally();
	}

	private void MovePaused()
	{
		MoveNormally();
	}

	void MoveDash()
	{
		// The velocity set by Dash is reused unchanged, with no gravity and no stick input.
		controller.Move(moveDirection * Time.deltaTime);
	}

	void MoveCollided()
	{
		controller.Move(moveDirection * Time.deltaTime);
	}

	void MoveNormally()
	{
		LStickX = InputManager.inputMan.LStickX[playerNumber];
		LStickY = InputManager.inputMan.LStickY[playerNumber];

		//rotate the player
		if ((Mathf.Abs(LStickX) >= movementThreshold || Mathf.Abs(LStickY) >= movementThreshold))
		{
			playerRotation.transform.rotation = InputManager.inputMan.LStickRotation[playerNumber];
			player.anim.SetBool("Run", true);
		}
		else
		{
			player.anim.SetBool("Run", false);
		}

		// When grounded, velocity is stick times speed plus the hazard push: stick (1, 0) with
		// speed 10 gives 10 units per second, before the object's own rotation is applied.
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

	void MoveTidal()
	{
		LStickX = InputManager.inputMan.LStickX[playerNumber];
		LStickY = InputManager.inputMan.LStickY[playerNumber];

		//rotate the player
		if ((Mathf.Abs(LStickX) >= movementThreshold || Mathf.Abs(LStickY) >= movementThreshold))
		{
			playerRotation.transform.rotation = InputManager.inputMan.LStickRotation[playerNumber];
			// The boat faces the opposite way from the player model.
			player.myBoat.transform.rotation = playerRotation.transform.rotation * Quaternion.Euler(new Vector3(0,180,0));
		}

		if (controller.isGrounded)
		{
			moveDirection = new Vector3(LStickX, 0, LStickY);
			moveDirection = transform.TransformDirection(moveDirection);

			moveDirection += hazardPushForce;

			moveDirection *= speedAdjusted;
		}

		moveDirection.y -= gravity * Time.deltaTime;

		controller.Move(moveDirection * Time.deltaTime);
		// The boat follows the player on x and z but keeps its own height.
		player.myBoat.transform.position = new Vector3(this.gameObject.transform.position.x, player.myBoat.transform.position.y, this.gameObject.transform.position.z);
	}

	public void Hit(Vector3 direction)
	{
		player.anim.SetTrigger("CarryBumped");
		// For example, a dash velocity of length 30 pushes the other player at 20; a zero
		// direction stops the player where it is.
		moveDirection = direction / dashCollisionModifier;
		StartCoroutine(CollisionMovement());
	}

	public void Dash()
	{
		Vector3 direction = playerRotation.transform.forward;
		// The facing vector is turned by this object's rotation, then scaled to speedDash, so its
		// length is 30 with default values. It is kept in dashDirection for Player's collision
		// code.
		moveDirection = transform.TransformDirection(direction);
		moveDirection += hazardPushForce;
		moveDirection *= speedDash;
		dashDirection = moveDirection;
		StartCoroutine(FinishDash());
	}

	IEnumerator FinishDash ()
	{
		player.state = PlayerState.DASHING;
		StartCoroutine(player.playDashTrail());
		yield return new WaitForSeconds(dashTime);
		// A hit during the dash has already set COLLIDED, and that state is left for
		// CollisionMovement to end.
		if(player.state == PlayerState.DASHING) {
			player.state = PlayerState.NORMAL;
			dashDirection = Vector3.zero;
		}
		yield return null;
	}

	IEnumerator CollisionMovement ()
	{
		player.state = PlayerState.COLLIDED;
		yield return new WaitForSeconds(collisionTime);
		// The state is reset only if nothing replaced COLLIDED during the wait.
		if(player.state == PlayerState.COLLIDED) {
			player.state = PlayerState.NORMAL;
		}
		yield return null;
	}
}
