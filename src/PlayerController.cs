/*
 * Drives the rolling ball: a constant forward force pushes it along a road made of two tracks that
 * leapfrog downward, each carrying numbered checkpoints from a ScoreController. Update detects the
 * ball leaving the road by counting nearby colliders, and a timed coroutine turns a long fall into
 * game over, while an earlier landing re-aligns the road. Game start, revive and re-alignment all
 * move or rotate trackTransform under the ball rather than moving the ball. Static events report
 * checkpoints, landings and game over to MissionController, and the ball and track buttons show
 * the unlocks it raises.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using BansheeGz.BGSpline.Curve;
using BansheeGz.BGSpline.Components;

public class PlayerController : MonoBehaviour
{
    public delegate void OnPlayerCollidedWithCheckpoint();
    public static event OnPlayerCollidedWithCheckpoint eventOnPlayerCollidedWithCheckpoint;

    public delegate void OnPlayerDead();
    public static event OnPlayerDead eventOnPlayerDead;

    public delegate void OnPlayerDeadWithPoint(int point);
    public static event OnPlayerDeadWithPoint eventOnPlayerDeadWithPoint;

    public delegate void OnPlayerFallAndLand();
    public static event OnPlayerFallAndLand eventOnPlayerFallAndLand;

    public Text currentScoreText;
    public SlideShowBall[] balls;
    public SlideShowBall[] tracks;
    public float force;
    public GameObject shadow;
    private SlideShowBall currentBall;
    private SlideShowBall currentTrack;
    private Rigidbody player;
    public Transform newPlayer;
    public TrackController trackController;
    public Text scoreText;
    public Text bestScoreText;
    private int myBestScore;

    private int score;
    public BGCurve path;
    public Transform trackTransform;
    public Button[] ballButtons;
    public Button[] trackButtons;
    public AudioSource gamePlay;
    public AudioSource checkpointAudioSource;
    public AudioSource gameEndAudioSource;
    public Image newScoreImage;
    public GameObject fadeIn;

    public BGCurve[] realPath;
    public Transform[] realTrack;
    private int realCurrentTrack;
    public Transform[] actualPath;
    public ScoreController[] scoreController;
    public GameObject bestScore;

    private int lastScore = 44;
    public float posOffset = -258;
    private bool needSwitching = true;

    private bool jumped;

    public float maxSpeed = 15;

    private int lastCheckpoint;

    public GameObject gamePlayScreen;

    public Transform track1;
    public Transform track2;

    public float offset;

    private Transform upperTrack;
    private Transform lowerTrack;

    public GameObject ad;
    public Button showAdd;

    private bool hasFallen;
    private bool isRunning;

    /// <summary>
    /// Restores the saved ball and track. Track ids are stored from 10 up, so the default 15
    /// selects trackButtons[5].
    /// </summary>
    private void Awake()
    {
        var currentBallIndex = PlayerPrefs.GetInt("current_ball", 1);
        OnCurrentBallSelected(ballButtons[currentBallIndex]);
        var currentTrackIndex = PlayerPrefs.GetInt("current_track", 15);
        OnCurrentTrackSelected(trackButtons[currentTrackIndex - 10]);
    }

    void Start()
    {
        // Whichever track is higher starts as upperTrack, and SwitchTracks relies on this order.
        if (track1.position.y > track2.position.y) {
            upperTrack = track1;
            lowerTrack = track2;
        }
        else
        {
            upperTrack = track2;
            lowerTrack = track1;
        }

        myBestScore = PlayerPrefs.GetInt("best_score", 0);
        bestScoreText.text = myBestScore.ToString();
        // A timeScale of 0 keeps physics paused until StartGame sets it to 1, which is why the
        // waits before then use real time.
        Time.timeScale = 0;
        player = GetComponent<Rigidbody>();
        StartCoroutine(ResetNew(false));
    }

    /// <summary>
    /// Waits one frame, then moves the road so the chosen checkpoint sits under the ball. A new
    /// game starts at a random checkpoint from 1 to 39, and a revive uses the last one touched, or
    /// the start one before any is.
    /// </summary>
    private IEnumerator ResetNew(bool isRevive) {
        // Resuming a frame later lets every scene Start run first, so the scoreboards' scoreData
        // exists before GetObjectRotationAt and StartFrom use it.
        yield return null;
        float gap = 50; //distance between point
        int pos = ((isRevive) ? lastCheckpoint : UnityEngine.Random.Range(1, 40));
        BGCcMath bgMath = realPath[realCurrentTrack].GetComponent<BGCcMath>();
        Vector3 tangent = Vector3.zero;
        // The distance along the curve is pos times 50, so checkpoint 12 sits 600 units in.
        // CalcByDistance also returns the direction of travel at that point in tangent.
        Vector3 position = bgMath.CalcByDistance(pos * gap, out tangent);



        // Shifting the whole road by this difference puts that curve point exactly at the ball.
        Vector3 deltaPosition = -position + this.transform.position;



        trackTransform.position = trackTransform.position + deltaPosition;
        // Turns the road and the ball together in 3° steps every 0.01 s of real time, pivoting the
        // road on checkpoint pos, until the tangent is within 20° of world forward, the direction
        // FixedUpdate pushes.
        while (Vector3.Angle(tangent, Vector3.forward) > 20)
        {


            bgMath.CalcByDistance(pos * gap, out tangent);

            if (pos > 0)
            {
                GameObject checkpoint = scoreController[realCurrentTrack].GetObjectRotationAt(pos - 1);
                if(checkpoint != null)
                {
                    trackTransform.RotateAround(checkpoint.transform.position, Vector3.up, 3f);
                }
            }

            this.transform.Rotate(Vector3.up, 3f);

            yield return new WaitForSecondsRealtime(0.01f);
        }



        Vector3 trackNewPos = trackTransform.position;
        trackNewPos.y = trackNewPos.y - 0.2f;
        trackTransform.position = trackNewPos;

        // The checkpoint the ball starts on is deactivated, so it cannot fire OnTriggerEnter and
        // score again.
        if (pos > 0)
        {
            GameObject checkpoint = scoreController[realCurrentTrack].GetObjectRotationAt(pos - 1);

            if (checkpoint != null)
            {
                checkpoint.SetActive(false);
            }
        }

        // For a new game, the checkpoints are relabelled so the one after the start reads 1.
        // lastScore becomes the label the next track starts at: from pos 12, 44 - 12 = 32.
        if (!isRevive)
        {
            scoreController[realCurrentTrack].StartFrom(pos);
            lastCheckpoint = pos;
            lastScore = lastScore - pos;
        }

        
    }

    /// <summary>
    /// Moves the upper track to posOffset below the lower one and swaps their roles, so the road
    /// continues under the falling ball. The moved track's checkpoints are relabelled from
    /// lastScore, and lastScore then advances by 43, keeping the numbers running across tracks.
    /// </summary>
    void SwitchTracks(bool switchTracks)
    {
        if (needSwitching)
        {
            Vector3 newPosition = lowerTrack.position + new Vector3(0, posOffset, 0);
            upperTrack.position = newPosition;

            Transform tempTransform = upperTrack;
            upperTrack = lowerTrack;
            lowerTrack = tempTransform;

            if (lowerTrack == track1)
            {
                realCurrentTrack = 1;
                scoreController[realCurrentTrack].Start(lastScore);
                lastScore += 43;
            }
            else {
                realCurrentTrack = 0;
                scoreController[realCurrentTrack].Start(lastScore);
                lastScore += 43;
            }
                
        }
    }

    void Update()
    {
        // True once the ball has dropped below the upper track's height plus offset while still
        // being above the lower track.
        if ((transform.position.y < upperTrack.position.y + offset) && (transform.position.y > lowerTrack.position.y))
        {
            SwitchTracks(needSwitching);
        }

        // Caps the speed, since FixedUpdate adds force every step.
        if(player.velocity.magnitude > maxSpeed)
        {
            player.velocity = Vector3.ClampMagnitude(player.velocity, maxSpeed);
        }


        //collider body
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, 0.5f);
        // Three or fewer colliders within 0.5 counts as off the road. Physics is turned on and the
        // game-end timer starts once, guarded by isRunning.
        if (hitColliders.Length <= 3)
        {
            player.isKinematic = false;
            if (!isRunning)
            {
                StartCoroutine("TimerForGameEnd");
            }
        }
        else
        {   
            // Back on a surface while the timer runs, so the timer is cancelled and the visuals
            // restored. StopCoroutine with a name only stops coroutines started with that name,
            // which is why TimerForGameEnd is started by string.
            if (isRunning)
            {
                if (hasFallen)
                {
                    player.isKinematic = true;
                }
                gameEndAudioSource.Stop();
                if (Time.timeScale != 0)
                {
                    fadeIn.SetActive(false);
                }
                shadow.SetActive(true);
                StopCoroutine("TimerForGameEnd");
                isRunning = false;


                // hasFallen is set only after the 0.2 s grace delay, so short hops are not counted
                // as a fall and landing.
                if (hasFallen)
                {
                    eventOnPlayerFallAndLand();
                    jumped = false;

                    // The ball stays kinematic, as set above, until RotateTrack finishes turning
                    // the road at the nearest curve point.
                    BGCcMath math = realPath[realCurrentTrack].GetComponent<BGCcMath>();

                    float positionDistance = 0;

                    math.CalcPositionByClosestPoint(transform.position, out positionDistance);
                    StartCoroutine(RotateTrack(math, positionDistance));
                    hasFallen = false;
                }
            }
        }
    }

    /// <summary>
    /// Does the same alignment as ResetNew, but in 7° steps and pivoting on the ball's position at
    /// landing, then hands the ball back to physics.
    /// </summary>
    IEnumerator RotateTrack(BGCcMath math, float positionDistance)
    {

        Vector3 rotationPosition = transform.position;

        Vector3 tangent = math.CalcTangentByDistance(positionDistance);
        while (Vector3.Angle(tangent, Vector3.forward) > 20)
        {
            tangent = math.CalcTangentByDistance(positionDistance);
            trackTransform.RotateAround(rotationPosition, Vector3.up, 7f);
            this.transform.Rotate(Vector3.up, 7);

            yield return new WaitForSecondsRealtime(0.01f);
        }

        player.isKinematic = false;
    }

    void FixedUpdate()
    {

        // The force is applied along world forward, which is why the road, not the push, gets
        // rotated to face it.
        player.AddForce(Vector3.forward * force);
    }

    /// <summary>
    /// UI entry point. The delay uses real time because timeScale is still 0 before the first
    /// start.
    /// </summary>
    public void OnClickPlay()
    {
        StartCoroutine(OnClickPlayDelay());
    }

    IEnumerator OnClickPlayDelay()
    {
        yield return new WaitForSecondsRealtime(Cons.BUTTON_DELAY);
        StartGame();
    }


    void StartGame()
    {
        Time.timeScale = 1;
        StartCoroutine(StartGameDelay());
    }

    /// <summary>
    /// Starts the music one second later unless the saved muted flag is 1.
    /// </summary>
    IEnumerator StartGameDelay()
    {
        yield return new WaitForSecondsRealtime(1f);

        print("Sound On:" + PlayerPrefs.GetInt("muted"));

        if (PlayerPrefs.GetInt("muted") != 1)
        {
            gamePlay.Play();
        }
    }


    /// <summary>
    /// Game-end timeline once the ball is off the road: a 0.2 s grace period, then the fade, the
    /// sound and hasFallen are set, then 3 s more, so 3.2 s in the air ends the game. A landing at
    /// any point stops it from Update. These waits use scaled time, so the timer freezes while
    /// timeScale is 0.
    /// </summary>
    IEnumerator TimerForGameEnd()
    {
        isRunning = true;
        yield return new WaitForSeconds(0.2f);
        fadeIn.SetActive(true);

        if (PlayerPrefs.GetInt("muted") != 1)
        {
            gameEndAudioSource.Play();
        }
        
        hasFallen = true;
        shadow.SetActive(false);
        jumped = true;
        for (int i = 0; i < 3; i++)
        {
            yield return new WaitForSeconds(1f);
        }

        Time.timeScale = 0;
        gamePlay.Stop();
        // The road put back under the ball below is not a landing.
        hasFallen = false;
        // MissionController counts the game and receives score, which is the label of the last
        // checkpoint touched.
        eventOnPlayerDead();
        eventOnPlayerDeadWithPoint(score);
        bestScore.SetActive(true);

        // Puts the road back at lastCheckpoint while the game is paused, ready for a revive.
        StartCoroutine(ResetNew(true));

    }




    public void OnBallSelected(Button button)
    {
        StartCoroutine(OnBallSelectedDelay(button));
    }

    /// <summary>
    /// Only UNLOCK balls can be chosen. The ball model, child 0, is replaced with the button's
    /// prefab, and the previous choice goes back to UNLOCK.
    /// </summary>
    private IEnumerator OnBallSelectedDelay(Button button)
    {
        var ball = button.GetComponent<SlideShowBall>();
        if (ball.ballStatus == SlideShowBallState.UNLOCK)
        {
            yield return new WaitForSecondsRealtime(Cons.BUTTON_DELAY);
            Destroy(transform.GetChild(0).gameObject);
            Instantiate(ball.prefab, transform);
            currentBall.SetState(SlideShowBallState.UNLOCK);
            ball.SetState(SlideShowBallState.CURRENT);
            currentBall = ball;
        }
    }

    private void OnCurrentBallSelected(Button button)
    {
        StartCoroutine(OnCurrentBallSelectedDelay(button));
    }

    /// <summary>
    /// Called from Awake for the saved ball. It does the same model swap without the UNLOCK check
    /// or demoting a previous ball, since none is current yet.
    /// </summary>
    private IEnumerator OnCurrentBallSelectedDelay(Button button)
    {
        yield return new WaitForSecondsRealtime(0.1f);
        var ball = button.GetComponent<SlideShowBall>();
        Destroy(transform.GetChild(0).gameObject);
        Instantiate(ball.prefab, transform);
        ball.SetState(SlideShowBallState.CURRENT);
        currentBall = ball;
    }


    /// <summary>
    /// Both tracks share one material, so one choice recolours the whole road.
    /// </summary>
    private void OnCurrentTrackSelected(Button button)
    {
        trackController.track1.GetComponent<Renderer>().material = button.GetComponent<SlideShowBall>().mat;
        trackController.track2.GetComponent<Renderer>().material = button.GetComponent<SlideShowBall>().mat;
        var track = button.GetComponent<SlideShowBall>();
        track.SetState(SlideShowBallState.CURRENT);
        currentTrack = track;
    }

    public void OnTrackSelected(Button button)
    {
        StartCoroutine(OnTrackSelectedDelay(button));
    }

    /// <summary>
    /// Mirrors OnBallSelectedDelay for tracks: only UNLOCK tracks are applied, and the previous
    /// track goes back to UNLOCK.
    /// </summary>
    private IEnumerator OnTrackSelectedDelay(Button button)
    {
        var track = button.GetComponent<SlideShowBall>();
        if (track.ballStatus == SlideShowBallState.UNLOCK)
        {
            yield return new WaitForSecondsRealtime(Cons.BUTTON_DELAY);
            trackController.track1.GetComponent<Renderer>().material = button.GetComponent<SlideShowBall>().mat;
            trackController.track2.GetComponent<Renderer>().material = button.GetComponent<SlideShowBall>().mat;
            currentTrack.SetState(SlideShowBallState.UNLOCK);
            track.SetState(SlideShowBallState.CURRENT);
            currentTrack = track;
        }
    }




    private void OnEnable()
    {
        AdMob.EventOnVideoAdRewarded += EventOnVideoAdRewarded;
        MissionController.eventOnFirstMissionUnlocked += UnlockBall;
    }

    private void OnDisable()
    {
        AdMob.EventOnVideoAdRewarded -= EventOnVideoAdRewarded;
        MissionController.eventOnFirstMissionUnlocked -= UnlockBall;
    }

    /// <summary>
    /// Revive after a rewarded video: hides the game-over panels and resumes time. The road was
    /// already placed by ResetNew(true) at game end.
    /// </summary>
    private void EventOnVideoAdRewarded()
    {
        fadeIn.SetActive(false);
        bestScore.SetActive(false);
        gamePlayScreen.SetActive(true);
        Time.timeScale = 1;
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Checkpoint")
        {
            eventOnPlayerCollidedWithCheckpoint();
            if (PlayerPrefs.GetInt("muted") != 1)
            {
                checkpointAudioSource.Play();
            }

            // score is read from the checkpoint's label, so it follows the relabelling done by
            // StartFrom and ScoreController.Start rather than the checkpoint's index.
            score = int.Parse(other.gameObject.GetComponent<CheckpointMovement>().text.text);
            // The parent's 1-based position, set by GenerateScoreNumber, is where a revive
            // restarts.
            lastCheckpoint = other.transform.parent.GetComponent<ScoreTextLook>().position;
            currentScoreText.text = score.ToString();
            scoreText.text = score.ToString();
            if (score > myBestScore)
            {
                // The new-best badge is skipped when the previous best is 0. After NewScoreAnim
                // destroys it, Unity's null check makes newScoreImage compare equal to null, so
                // the badge shows at most once per scene.
                if (newScoreImage != null && myBestScore != 0)
                {
                    newScoreImage.gameObject.SetActive(true);
                    Invoke("NewScoreAnim", 1);
                }
                myBestScore = score;
                PlayerPrefs.SetInt("best_score", myBestScore);
                bestScoreText.text = myBestScore.ToString();

            }
        }
    }

    void NewScoreAnim()
    {
        Destroy(newScoreImage.gameObject);
    }


    /// <summary>
    /// Mission indices 0 to 9 address ballButtons, and 10 and up address trackButtons[index - 10].
    /// Only NORMAL buttons change, so repeated unlocks and current items are left alone.
    /// </summary>
    private void UnlockBall(int index)
    {
        if(index < 10)
        {
            var ball = ballButtons[index].GetComponent<SlideShowBall>();
            if (ball.ballStatus == SlideShowBallState.NORMAL)
            {
                ball.SetState(SlideShowBallState.UNLOCK);
            }
        }
        else
        {
            var ball = trackButtons[index - 10].GetComponent<SlideShowBall>();
            if (ball.ballStatus == SlideShowBallState.NORMAL)
            {
                ball.SetState(SlideShowBallState.UNLOCK);
            }
        }
    }

    public void OnMuteSound()
    {
        StartCoroutine(OnMutedSoundDelay());
    }

    /// <summary>
    /// Reads muted after one second of real time. A value of 1 stops the music and any other value
    /// plays it.
    /// </summary>
    IEnumerator OnMutedSoundDelay()
    {
        yield return new WaitForSecondsRealtime(1f);

        var muted = PlayerPrefs.GetInt("muted") == 1;

        if (muted)
        {
            gamePlay.Stop();
        }
        else if (PlayerPrefs.GetInt("muted") != 1)
        {
            gamePlay.Play();
        }
    }
}
