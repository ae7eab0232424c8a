using UnityEngine;

/// <summary>
/// Copies the target's position every frame; rotation is not followed.
/// </summary>
public class SidePointController : MonoBehaviour {

	public Transform target;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		transform.position = target.position;
	}
}
