/*
 * Animates a settings popup in which two buttons slide out from origin to their scene positions
 * and back. Start records the open positions, collapses the buttons onto origin and hides
 * everything. OnClickSetting flips opened before OpenDialog continues, so the coroutine already
 * sees the new state, and hasWorking ignores clicks until the slide ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SettingPanel : MonoBehaviour {
    public RectTransform origin;
    public RectTransform favorite;
    public RectTransform music;

    private Vector3 favoriteCurrent;
    private Vector3 musicCurrent;

    private bool opened;
    private bool hasWorking;

    // Use this for initialization
    void Start () {
        favoriteCurrent = favorite.position;
        musicCurrent = music.position;

        favorite.position = origin.position;
        music.position = origin.position;

        transform.gameObject.SetActive(false);
        favorite.gameObject.SetActive(false);
        music.gameObject.SetActive(false);

    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void OnClickSetting()
    {
        if (!hasWorking)
        {
            hasWorking = true;
            if (opened)
            {
                StartCoroutine(OpenDialog(origin.position, origin.position));
            }
            else
            {
                transform.gameObject.SetActive(true);
                StartCoroutine(OpenDialog(favoriteCurrent, musicCurrent));
            }
            opened = !opened;
        }
    }

    IEnumerator OpenDialog(Vector3 targetFavorite, Vector3 targetMusic)
    {

       yield return new WaitForSecondsRealtime(Cons.BUTTON_DELAY);

        if (opened) {
            favorite.gameObject.SetActive(true);
            music.gameObject.SetActive(true);
        }

        // Lerping from the current position with a growing fraction moves the buttons quickly at
        // first and closes on the target by the last steps.
        for (float i = 0; i <= 1; i += 0.05f)
        {
            favorite.position = Vector3.Lerp(favorite.position, targetFavorite, i);
            music.position = Vector3.Lerp(music.position, targetMusic, i);
            yield return new WaitForSecondsRealtime(0.01f);
        }

        hasWorking = false;

        // The panel is hidden only after sliding back, so the close animation stays visible.
        if (!opened) {
            transform.gameObject.SetActive(false);
            favorite.gameObject.SetActive(false);
            music.gameObject.SetActive(false);
        }
    }
}
