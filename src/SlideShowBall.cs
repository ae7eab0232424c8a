/*
 * Drives one shop slide for a ball or track item, whose state is saved in PlayerPrefs under its
 * index. Start restores that state and SetState shows it through the title text and sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlideShowBall : MonoBehaviour {

	public GameObject prefab;

    public bool ball;

    public int ballStatus;

    public int ballIndex;

    public Text title;
	public Sprite current;
	public Sprite bg;

	public Image item;
    public Material mat;

	// Use this for initialization
	void Start () {
		// The key is the bare index, so index 3 reads key "3". When nothing is stored yet, the
		// inspector value of ballStatus is the default.
		ballStatus = PlayerPrefs.GetInt(ballIndex.ToString(), ballStatus);

		SetState(ballStatus);

	}
	
	// Update is called once per frame
	void Update () {

	}

	public void SetState(int state) {

		// Any other value changes nothing.
		switch (state) {

		case SlideShowBallState.NORMAL:
			SetNormal();
			break;
		case SlideShowBallState.CURRENT:
			SetCurrent();
			break;
		case SlideShowBallState.UNLOCK:
			SetUnlock();
			break;
		}

	}

	void SetNormal() {

		title.text = MissionController.GetMission(ballIndex);

		item.sprite = bg;
	}

	void SetCurrent() {
		
		title.text = string.Empty;

		item.sprite = current;

		ballStatus = SlideShowBallState.CURRENT;

		PlayerPrefs.SetInt (ballIndex.ToString(), ballStatus);
		// The ball flag picks which selection key records this index as the active item.
		PlayerPrefs.SetInt(ball ? "current_ball" : "current_track", ballIndex);
	}

	void SetUnlock() {
		
		title.text = "Use";

		item.sprite = bg;

		ballStatus = SlideShowBallState.UNLOCK;

		PlayerPrefs.SetInt (ballIndex.ToString(), ballStatus);

	}

}
