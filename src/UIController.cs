/*
 * Manages menu screens, pausing and the sound toggle. The screens array is indexed by SCREENS, so
 * it must hold main, gameplay, shop and exit in that order. Each screen change hides the entry at
 * current, updates current, and shows the new entry. Button handlers wait Cons.BUTTON_DELAY in
 * real time, so they still act while Time.timeScale is 0. The "muted" PlayerPrefs key stores 1 for
 * muted.
 */
using UnityEngine;
using System.Collections;
using GoogleMobileAds.Api;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class UIController : MonoBehaviour {

	enum SCREENS
	{
		MAIN, GAME_PLAY, SHOP, EXIT
	}

	public GameObject[] screens;
	public GameObject leftButton, rightButton;

    public Button soundButton;

    public GameObject Player;

    /// <summary>
    /// This starts as MAIN, the enum default, so the first screen change hides index 0.
    /// </summary>
    SCREENS current;

    public GameObject pauseScreen;

    public Sprite mutedSprite;
    public Sprite unmutedSprite;

	// Use this for initialization
	void Start () {

        // A missing key reads as 0, so a first launch starts unmuted.
        bool muted = PlayerPrefs.GetInt("muted") == 1;

        if (muted)
        {
            soundButton.GetComponent<Image>().sprite = mutedSprite;
        }
        else
        {
            soundButton.GetComponent<Image>().sprite = unmutedSprite;
        }
    }

    // Update is called once per frame
    void Update () {

        // Escape opens the exit prompt only from the main screen; every other screen ignores it.
        if (Input.GetKeyUp(KeyCode.Escape) && current == SCREENS.MAIN)
        {
            screens[(int)current].SetActive(false);

            current = SCREENS.EXIT;

            screens[(int)current].SetActive(true);

        }
    }

    public void OnClickPlay() {
        StartCoroutine(OnClickPlayDelay());
	}

    IEnumerator OnClickPlayDelay()
    {
        yield return new WaitForSecondsRealtime(Cons.BUTTON_DELAY);

        screens[(int)current].SetActive(false);
        current = SCREENS.GAME_PLAY;
        screens[(int)current].SetActive(true);
    }

    public void GotoMain() {

        StartCoroutine(GotoMainDelay());

    }

    IEnumerator GotoMainDelay()
    {

        yield return new WaitForSecondsRealtime(Cons.BUTTON_DELAY);

        screens[(int)current].SetActive(false);
        current = SCREENS.MAIN;
        screens[(int)current].SetActive(true);

    }

    public void OnClickShop() {
        StartCoroutine(OnClickShopDelay());
    }

    IEnumerator OnClickShopDelay()
    {

        yield return new WaitForSecondsRealtime(Cons.BUTTON_DELAY);

        screens[(int)current].SetActive(false);

        current = SCREENS.SHOP;

        screens[(int)current].SetActive(true);

    }

    public void OnClickYes() {
        StartCoroutine(OnClickYesDelay());
    }

    IEnumerator OnClickYesDelay()
    {
        yield return new WaitForSecondsRealtime(Cons.BUTTON_DELAY);

        Application.Quit();
    }

    public void OnClickNo() {
        StartCoroutine(OnClickNoDelay());
    }

    IEnumerator OnClickNoDelay()
    {
        yield return new WaitForSecondsRealtime(Cons.BUTTON_DELAY);
        screens[(int)current].SetActive(false);
        current = SCREENS.MAIN;
        screens[(int)current].SetActive(true);
    }

    public void OnRestartGame() {

        // Loads the scene by name, so a scene called Main must be in the build.
        SceneManager.LoadScene("Main");
    }

    void OnApplicationPause(bool pause)
    {
        // The timeScale check stops an already paused game from reopening the pause screen. The
        // game stays frozen until Continue sets the time scale back to 1.
        if (pause && Time.timeScale != 0)
        {
            pauseScreen.SetActive(true);
            Time.timeScale = 0;
        }
    }

    public void OnClickContinue() {
        StartCoroutine(OnClickContinueDelay());
    }

    IEnumerator OnClickContinueDelay()
    {
        yield return new WaitForSecondsRealtime(Cons.BUTTON_DELAY);
        pauseScreen.SetActive(false);
        Time.timeScale = 1;
    }

    /// <summary>
    /// Hides the gameplay screen; current is left unchanged.
    /// </summary>
    void EventOnPlayerDead()
    {
        screens[(int)SCREENS.GAME_PLAY].SetActive(false);
    }

    void OnEnable()
    {
        // Subscribing on enable and unsubscribing on disable keeps the static event from calling a
        // disabled controller.
        PlayerController.eventOnPlayerDead += EventOnPlayerDead;
    }

    void OnDisable()
    {
        PlayerController.eventOnPlayerDead -= EventOnPlayerDead;
    }

    public void OnClickFavorite() {
		Application.OpenURL ("https://play.google.com/store/apps/developer?id=Sample%20Studio");
    }

    public void OnMuteSound(Button view)
    {
        Debug.Log("Mute called");

        // Muting also calls Stop on the player's gamePlay member, but unmuting only changes the
        // flag and the sprite.
        bool muted = PlayerPrefs.GetInt("muted") == 1;

        if (muted)
        {
            PlayerPrefs.SetInt("muted", 0);

            view.GetComponent<Image>().sprite = unmutedSprite;
        }
        else
        {
            PlayerPrefs.SetInt("muted", 1);
            view.GetComponent<Image>().sprite = mutedSprite;
            // Player must carry a PlayerController.
            Player.GetComponent<PlayerController>().gamePlay.Stop();
        }

    }
}
