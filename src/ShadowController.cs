using UnityEngine;

/// <summary>
/// Keeps the starting offset from the target, copying moves without smoothing.
/// </summary>
public class ShadowController : MonoBehaviour {
    public Transform target;

    private Vector3 offset;
	// Use this for initialization
	void Start () {
        offset = target.position - this.transform.position;


    }
	
	// Update is called once per frame
	void Update () {
        this.transform.position = target.position - offset;
	}
}
