using UnityEngine;

/// <summary>
/// Spins and keeps its height at the player's y plus offset, while x and z stay fixed.
/// </summary>
public class PlanetMovement : MonoBehaviour {


    public float offset;

    public float Speed = 1;
    public GameObject player;
	// Use this for initialization
	void Start()
    {
        
	}
	
	// Update is called once per frame
	void Update()
    {
        // Not scaled by deltaTime, so the spin rate follows the frame rate.
        transform.Rotate(Vector3.forward, Speed);
        Vector3 newPosition = new Vector3(transform.position.x, player.transform.position.y + offset, transform.position.z);
        transform.position = newPosition;
	}
}
