using UnityEngine;

/// <summary>
/// Marks a log pickup; players find it through GetComponent in their triggers.
/// </summary>
public class Resource : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
