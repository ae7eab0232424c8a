using UnityEngine;

/// <summary>
/// These values are stored per item in PlayerPrefs and switched on by SlideShowBall.SetState.
/// </summary>
public class SlideShowBallState {
	public static int NORMAL = 0;
	public static int CURRENT = 1;
	public static int UNLOCK = 2;
}
