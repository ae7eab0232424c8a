using UnityEngine;

/// <summary>
/// Follows the target every frame at a fixed offset: move on x, 0.04 down and 0.05 back.
/// </summary>
public class ParticleController : MonoBehaviour {
    public Transform targetTransform;

    public float rotation;
    public float move;
	// Use this for initialization
	void Start () {
        // Applied once at start; Update changes position only.
        this.transform.Rotate(Vector3.up, rotation);
    }
	
	// Update is called once per frame
	void Update () {
        Vector3 nextPosition = targetTransform.position;
        nextPosition.x += move;
        nextPosition.y -= 0.04f;
        nextPosition.z -= 0.05f;
        transform.position = nextPosition;
	}
}
