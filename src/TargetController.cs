using UnityEngine;

public class TargetController : MonoBehaviour {
    public Transform target;
 	
	private float offsetZ;
	private Vector3 velocity;

    // Use this for initialization
    void Start () {
		// Keeps the starting z gap to the target, while x and y follow the target directly.
		offsetZ = transform.position.z - target.position.z;
	}
	
	// Update is called once per frame
	void Update () {
        Vector3 pos = target.position;
        pos.z += offsetZ;

		// A smoothing time of 0.125 s eases the follower toward the target position.
		transform.position = Vector3.SmoothDamp(transform.position, pos, ref velocity, 0.125f);       
	}
}
