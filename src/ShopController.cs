/*
 * Switches the shop between its ball panel and its track panel: each click waits Cons.BUTTON_DELAY
 * in real time, then shows the chosen panel and hides the other.
 */
using UnityEngine;
using System.Collections;

public class ShopController : MonoBehaviour {
	public GameObject ball;
	public GameObject track;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void OnClickBall() {
		StartCoroutine (OnClickBallDelay ());
	}

	private IEnumerator OnClickBallDelay() {

		// WaitForSecondsRealtime ignores Time.timeScale, so the switch still happens while the
		// game is paused at a time scale of 0.
		yield return new WaitForSecondsRealtime(Cons.BUTTON_DELAY);

		ball.SetActive (true);
		track.SetActive (false);

	}

	public void OnClickTrack() {
		StartCoroutine (OnClickTrackDelay ());
	}

	private IEnumerator OnClickTrackDelay() {

		yield return new WaitForSecondsRealtime(Cons.BUTTON_DELAY);

		ball.SetActive (false);
		track.SetActive (true);
	}
}
