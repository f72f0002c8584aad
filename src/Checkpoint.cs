using UnityEngine;

/// <summary>
/// Marker component whose transform position MPToCheckpoint uses as its destination.
/// </summary>
public class Checkpoint : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
