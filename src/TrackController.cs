/*
 * Spins this object around the target's position about the world up axis at speed times direction
 * degrees per second, and turns the skybox by the opposite amount.
 */
using UnityEngine;

public class TrackController : MonoBehaviour {

    public GameObject track1;
    public GameObject track2;

    public float speed = 5f;
    public Transform target;

	[HideInInspector]
	public float direction;

	private float skyboxRotation;

	// Update is called once per frame
	void Update () {

		// On Android the public direction field is used. Elsewhere the horizontal axis is negated,
		// so holding right gives -1.
		float direction = Application.platform == RuntimePlatform.Android ? this.direction : Input.GetAxis ("Horizontal") * -1;
        Vector3 pos = target.position;
        transform.RotateAround(pos, Vector3.up, speed * Time.deltaTime * direction); 

        skyboxRotation -= speed * Time.deltaTime * direction;

        RenderSettings.skybox.SetFloat("_Rotation", skyboxRotation);

    }

}
