/*
 * Keeps this object at its starting offset from target while spinning it each physics step.
 * velocity restarts at zero on every call, so with a 0.0125 smooth time SmoothDamp lands close to
 * the target.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerTailController : MonoBehaviour {
    
    public Transform target;

    private Vector3 offset;

	// Use this for initialization
	void Start () {
        offset = target.position - this.transform.position;

    }

    void FixedUpdate () {
        transform.Rotate(new Vector3(100, 100, 100));
        Vector3 targetPos = target.position;
        targetPos -= offset;
        Vector3 velocity = Vector3.zero;

        transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref velocity, 0.0125f);

    }
}
