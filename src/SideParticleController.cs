/*
 * Shows this side's particle effect only while this side is off the "track"-tagged collider and
 * its paired side is still on it. When both sides are off, the effect stays hidden.
 */
using UnityEngine;

public class SideParticleController : MonoBehaviour {

	public GameObject particleGameObject;

	public SideParticleController side;

	public bool isInAir;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// This runs every frame because the paired side may leave the track after this side
		// already has.
		if (side.isInAir) {
			particleGameObject.SetActive (false);
		}
	}

	void OnTriggerEnter(Collider other) {
		if (other.tag == "track") {
			isInAir = false;
			particleGameObject.SetActive (false);
		}
	}

	void OnTriggerExit(Collider other) {

		if (other.tag == "track") {
			isInAir = true;
			if (side.isInAir) {
				particleGameObject.SetActive (false);
			} else {
				particleGameObject.SetActive (true);
			}
		}
	}
}
