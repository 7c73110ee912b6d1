/*
 * Drives one player's actions from that player's buttons: picking up a resource, carrying it,
 * repairing their own boat with it, dropping it, dashing, boarding and leaving the boat, and dying
 * when the tide comes. Trigger enter and exit events keep onResource and onBoat up to date, and
 * the button handlers in Update act on them. The state field is shared with PlayerController,
 * which reads it every frame to choose how the body moves and also writes it during dashes and
 * knockbacks. A dash runs in this order: dash() checks the cooldown and starts the Timer,
 * controller.Dash sets DASHING, and the Timer's event later turns dashAvailable back on.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// PlayerController picks a movement routine from this value every frame; IDLE and REPAIRING go to
/// its default branch.
/// </summary>
public enum PlayerState {NORMAL, DEAD, PAUSED, IDLE, REPAIRING, CARRYING, COLLIDED, ON_BOAT, ON_BOAT_MOVING, DASHING};

public class Player : MonoBehaviour {
	public Animator anim;
	public GameObject logs;
	public PlayerState state;
	public GameObject resourceTemplate;
	public PlayerController controller;
	/// <summary>
	/// Copied into the timer's goal in Start, so changing it later has no effect on the running
	/// timer.
	/// </summary>
	public float dashCooldown = 1f;
	/// <summary>
	/// Seconds Drown keeps the "Drowning" animation before switching to "Dead".
	/// </summary>
	public float drowningTime = 5f;
	/// <summary>
	/// Index into every per-player array of InputManager.
	/// </summary>
	public int playerNumber;
	/// <summary>
	/// Only this boat is ever stored in onBoat; any other boat counts only as a dash target.
	/// </summary>
	public Boat myBoat;
	public Color color;

	public Timer dashCooldownTimer;
	public ParticleSystem dashTrail;

	public AudioSource audioSource;
	public AudioClip audioDash;
	public AudioClip audioHit;
	public AudioClip audioWalk;
	public AudioClip audioGather;
	public AudioClip audioDrop;
	public AudioClip audioDrown;
	public GameObject boatGlowPad;
	public GameObject playerGlowPad;
	public GameObject boatFlag;
	public GameObject accessories;

	/// <summary>
	/// False from dash() until the cooldown timer fires FinishDash.
	/// </summary>
	private bool dashAvailable = true;
	/// <summary>
	/// Seconds after a dash hit on another boat during which further hits do not call DashCollide
	/// again.
	/// </summary>
	private float boatDamageDelay = 1f;

	private Resource onResource;
	private Boat onBoat;

	private bool boatDamageOnCooldown;

	void Start () {
		dashCooldownTimer.goal = dashCooldown;
		logs.SetActive(false);
		// Setup color of glow pad
		SpriteRenderer boatPadRenderer = boatGlowPad.GetComponent<SpriteRenderer>();
		// The glow pad takes the player's color at half opacity.
		boatPadRenderer.color = new Color(color.r, color.g, color.b, 0.5f);
		Renderer boatFlagRenderer = boatFlag.GetComponent<Renderer>();
		boatFlagRenderer.material.color = color;
		Renderer accessoriesRenderer = accessories.GetComponent<Renderer>();
		accessoriesRenderer.material.color = color;

	}

	/// <summary>
	/// Button 1 handles the first case that applies: gather, then deposit, then board or leave the
	/// boat. Because these are else-ifs, one press never gathers and deposits in the same frame.
	/// </summary>
	void Update () {
		if (InputManager.inputMan.Button_1_Pressed[playerNumber]) {
			if (onResource != null && state == PlayerState.NORMAL) {
				gather();
			} else if (state == PlayerState.CARRYING) {
				deposit();
			} else if (onBoat != null) {
				accessBoat();
			}
		}
		if (InputManager.inputMan.Button_2_Pressed[playerNumber]) {
			if (state == PlayerState.CARRYING) {
				drop();
			} else {
				dash();
			}
		}
	}

	void OnTriggerEnter (Collider collider) {
		Resource r = collider.gameObject.GetComponent<Resource>();
		if (r != null)
		{
			// A resource touched while carrying is not remembered.
			if(state != PlayerState.CARRYING)
			{
				onResource = r;
			}
		}

		Boat b = collider.gameObject.GetComponent<Boat>();
		if (b != null) {
			// Entering another player's boat leaves onBoat unchanged.
			if (b == myBoat) {
				onBoat = b;
			}
		}

		Player p = collider.gameObject.GetComponent<Player>();
		// On a dash into a player, the other player is pushed along dashDirection. The dasher gets
		// a zero push, which stops it and puts it in COLLIDED, so PlayerController's FinishDash
		// leaves that state alone.
		if (state == PlayerState.DASHING)
		{
			if (p != null)
			{
				p.hit(controller.dashDirection);
				this.hit(Vector3.zero);
				if(p.state == PlayerState.CARRYING)
				{
					anim.SetTrigger("CarryBumped");
					p.drop();
				} 
			}
		}

		Boat bFromDash = collider.gameObject.GetComponent<Boat>();
		if (bFromDash != null)
		{
			if(bFromDash != myBoat && state == PlayerState.DASHING)
			{

				// DashCollide runs at most once per boatDamageDelay; the bump animation plays on
				// every contact.
				if (!boatDamageOnCooldown)
				{
					StartCoroutine(BoatCollisionCooldown());
					bFromDash.DashCollide();
				}

				anim.SetTrigger("CarryBumped");
			}
		}
	}

	void OnTriggerExit (Collider collider) {
		Resource r = collider.gameObject.GetComponent<Resource>();
		// Leaving any resource clears onResource, whichever resource it held.
		if (r != null) {
			onResource = null;
		}
		
		Boat b = collider.gameObject.GetComponent<Boat>();
		if (b != null) {
			onBoat = null;
		}
	}

	void exitBoat()
	{
		// The player is placed 1.8 units per stick unit from the boat's centre, keeping the boat's
		// height. For example, stick (1, 0) puts the player 1.8 units along +x; a neutral stick
		// offsets by the boat's x scale along x.
		float x = InputManager.inputMan.LStickX[playerNumber] * 1.8f;
		float z = InputManager.inputMan.LStickY[playerNumber] * 1.8f;
		if (x == 0 && z == 0)
		{
			x = myBoat.transform.localScale.x;
		}
		Vector3 newPosition = new Vector3(myBoat.transform.position.x + x, myBoat.transform.position.y, myBoat.transform.position.z + z);
		gameObject.transform.position = newPosition;
	}

	public void accessBoat(){

		// Both boarding and leaving need the boat to be within 2 units. Boarding also needs NORMAL
		// state and a boat at full health, and snaps the player onto the boat at height 0.75.
		if (CheckOnBoat())
		{
			if(state == PlayerState.NORMAL && onBoat != null && myBoat.getHealth() == myBoat.MAXHEALTH)
			{
				Vector3 newPosition = new Vector3(onBoat.transform.position.x, 0.75f, onBoat.transform.position.z);
				gameObject.transform.position = newPosition;
				state = PlayerState.ON_BOAT;
				anim.SetBool("Run", false);
			} 
			else if (state == PlayerState.ON_BOAT && onBoat != null)
			{
				exitBoat();
				state = PlayerState.NORMAL;
			}
		}
	}

	public void gather() {
		if(state == PlayerState.NORMAL && onResource != null) {
			float resourceDist = Vector3.Distance(onResource.transform.position, gameObject.transform.position);
			// A resource reference more than 2 units away is cleared, and nothing is picked up.
			if (resourceDist > 2)
			{
				onResource = null;
				return;
			}

			audioSource.PlayOneShot(audioGather, 1.0f);

			logs.SetActive(true);
			anim.SetTrigger("Pickup");
			// The picked-up object is destroyed and the load is shown only through logs; drop()
			// later makes a new copy from resourceTemplate.
			Destroy(onResource.gameObject);
			this.state = PlayerState.CARRYING;
			onResource = null;
        }
	}
	
	public void deposit() {
		logs.SetActive(false);
		if (state != PlayerState.CARRYING) return;
		// Away from the boat, depositing turns into a drop; within 2 units it repairs onBoat and
		// returns to NORMAL.
		if (!CheckOnBoat())
		{
			drop();
		}
		else
		{
			anim.SetBool("Carrying", false);
			audioSource.PlayOneShot(audioDrop, 1.0f);

			if (!CheckOnBoat())
			{
				onBoat = null;
				return;
			}
			anim.SetTrigger("PutDown");
			onBoat.Repair();
		}
		state = PlayerState.NORMAL;
    }

	public void dash()
	{
		if (state != PlayerState.NORMAL || !dashAvailable)
		{
			return;
		}
		dashAvailable = false;

		// reset() puts the timer back to 0 and PAUSED. Timer.start ignores a FINISHED timer, so
		// without this the cooldown would only work for the first dash.
		dashCooldownTimer.reset();
		// The handler is taken off before it is added, so the timer event holds it once.
		dashCooldownTimer.timerFinishedEvent -= new Timer.TimerFinishedHandler(FinishDash);
		dashCooldownTimer.timerFinishedEvent += new Timer.TimerFinishedHandler(FinishDash);
		dashCooldownTimer.start();

		audioSource.PlayOneShot(audioDash, 1.0f);

		// The controller sets DASHING and the dash velocity.
		controller.Dash();
	}

	public IEnumerator playDashTrail ()
	{
		dashTrail.Play();
		// The trail follows playerRotation each frame until anything moves the state away from
		// DASHING.
		while(state == PlayerState.DASHING)
		{
			dashTrail.gameObject.transform.rotation = controller.playerRotation.transform.rotation;
			dashTrail.gameObject.transform.position = controller.playerRotation.transform.position;
			yield return null;
		}
		dashTrail.Stop();
	}

	void FinishDash (object sender, System.EventArgs e)
	{
		// Called through the Timer event once the cooldown goal is reached.
		dashAvailable = true;
	}

	public void drop() {
		// Does nothing unless carrying. Otherwise it spawns an active resource 1.5 units above the
		// player and returns to NORMAL.
		if (state != PlayerState.CARRYING) return;
		logs.SetActive(false);
		anim.SetBool("Carrying", false);
		this.state = PlayerState.NORMAL;
		onResource = null;
		audioSource.PlayOneShot(audioDrop, 1.0f);

		GameObject r = Instantiate(resourceTemplate);
		r.name = "Resource";
		r.tag = "Resource";
		r.transform.position = new Vector3(transform.position.x, transform.position.y + 1.5f, transform.position.z);
		r.transform.parent = null;
		r.SetActive(true);		
	}
	
	public void hit(Vector3 direction)
	{
		// A hit drops any carried load before the knockback starts.
		drop();

		audioSource.PlayOneShot(audioHit, 1.0f);

		controller.Hit(direction);
	}
	
	public void kill() {
		// Once DEAD, PlayerController only keeps the run animation off and never moves the player.
		state = PlayerState.DEAD;

		audioSource.PlayOneShot(audioDrown, 1.0f);

		StartCoroutine(Drown());
	}

	public bool isOnBoat()
	{
		// onBoat is only ever set to myBoat, so this means "inside my boat's trigger" and, unlike
		// CheckOnBoat, has no distance limit.
		return (onBoat == myBoat);
	}

	public void boatCrashes()
	{
		// The player is put beside the boat and the boat's health set to zero.
		exitBoat();
		myBoat.setHealthToZero();
		state = PlayerState.NORMAL;
	}
	
	public void tideArrives()
	{
		// Only a player in ON_BOAT survives; ON_BOAT_MOVING makes PlayerController steer the boat
		// with the stick. Every other state leads to kill().
		if(state == PlayerState.ON_BOAT) // Survives
		{
			print("PLAYER " + playerNumber + " survived!");
			state = PlayerState.ON_BOAT_MOVING;
		} else { // Does not survive
			print("PLAYER " + playerNumber + " is dead!");
			kill();
		}
	}
	
	public bool CheckOnBoat()
	{
		// False when onBoat is null; otherwise true only under 2 units from the boat's centre.
		return (onBoat != null) && (Vector3.Distance(onBoat.transform.position, this.gameObject.transform.position) < 2f);
	}

	IEnumerator BoatCollisionCooldown()
	{
		boatDamageOnCooldown = true;
		yield return new WaitForSeconds(boatDamageDelay);
		boatDamageOnCooldown = false;
		yield return null;
	}

	IEnumerator Drown()
	{
		// Drowning shows for drowningTime seconds, then the Dead animation stays on.
		anim.SetBool("Drowning", true);
		yield return new WaitForSeconds(drowningTime);
		anim.SetBool("Drowning", false);
		anim.SetBool("Dead", true);
		yield return null;
	}
}
