/*
 * Switches the tide on and off by setting an "Activate" flag on two animators in its child
 * hierarchy. If generatateCollisions is set, it also gives each water block a mesh collider when
 * it wakes.
 */
using UnityEngine;

public class TideController : MonoBehaviour {

	public bool active = false;

	private Animator blenderAnimator;
	private Animator localAnimator;


	[Header("Collision Settings")]
	public bool generatateCollisions;
	public Mesh waterCollisionMesh;

	void Awake ()
	{
		localAnimator = gameObject.transform.GetChild(0).GetComponent<Animator>();
		blenderAnimator = gameObject.transform.GetChild(0).gameObject.transform.GetChild(0).GetComponent<Animator>();
		
		if(generatateCollisions) 
		{
			// Every child four levels down gets a MeshCollider that uses the shared
			// waterCollisionMesh.
			foreach(Transform child in gameObject.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject.transform.GetChild(0))
			{
				MeshCollider waterBlock = child.gameObject.AddComponent<MeshCollider>();
				waterBlock.sharedMesh = waterCollisionMesh;
			}
		}
	}

	public void ActivateTide()
	{
		active = true;
		// Both animators receive the same flag, so they start together.
		localAnimator.SetBool("Activate", true);
		blenderAnimator.SetBool("Activate", true);
	}
	
	public void DeactivateTide()
	{
		active = false;
		localAnimator.SetBool("Activate", false);
		blenderAnimator.SetBool("Activate", false);
	}

}
