using UnityEngine;

/// <summary>
/// Integer state codes that SlideShowBall saves to PlayerPrefs.
/// </summary>
public class SlideShowBallState {
	public const int NORMAL = 0;
	public const int CURRENT = 1;
	public const int UNLOCK = 2;
}
