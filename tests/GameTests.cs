/*
 * Plays the game through text commands sent to Host.Execute, such as "click", "wait", "hold",
 * "release", "key", "swipe", "pause" and "resume", and checks the results in scene objects,
 * PlayerPrefs, Time.timeScale and captured console output. Start sets up a fresh run: it resets
 * the engine, sets the static Constant fields and the saved prefs, launches the host and then
 * seeds Random. Find, Text, Player, Ball and Grounded read the scene. RunUntil and Autopilot step
 * frames with Engine.RunFrames until a condition holds. Tests that depend on where the road begins
 * or how the ball rolls depend on the seed.
 */
using System;
using System.IO;
using System.Linq;
using BansheeGz.BGSpline.Components;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

// The engine stand-in's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the Main scene through the host's commands. On seed 2 the road starts at checkpoint 30
/// and a ball left alone crosses four checkpoints, then rolls off the road.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Receives everything written to Console once Start redirects it, so tests can look for
    /// messages such as "InterstitialAd shown", "OpenURL" or "Enter Ads".
    /// </summary>
    readonly StringWriter log = new StringWriter();

    /// <summary>
    /// The prefs must be written after Engine.Reset and before Host.Start, so the game reads them
    /// when it launches rather than having them wiped. The default seed 2 is the layout described
    /// in the class summary.
    /// </summary>
    void Start(int seed = 2, bool firstLoad = false, params (string key, int value)[] prefs)
    {
        Engine.Reset();
        Constant.IsFirstTime = firstLoad;
        // Starts each test with the ad counter at zero. A test that needs another value sets it
        // after Start returns.
        Constant.AdShowTime = 0;
        foreach (var (key, value) in prefs) PlayerPrefs.SetInt(key, value);
        Console.SetOut(log);
        Host.Start();
        // The seed is set after Host.Start and before any frame runs, so random draws made in the
        // frames that follow are repeatable.
        UnityEngine.Random.InitState(seed);
        Run("wait 1");
    }

    /// <summary>
    /// Runs the commands one after another in the given order. A "wait" inside the list finishes
    /// before the next command is sent.
    /// </summary>
    static void Run(params string[] commands)
    {
        foreach (var command in commands) Host.Execute(command);
    }

    static GameObject Find(string name) => GameObject.Find(name);
    static string Text(string name) => Find(name).GetComponent<Text>().text;
    static PlayerController Player => Find("Ball").GetComponent<PlayerController>();
    static Transform Ball => Find("Ball").transform;
    /// <summary>
    /// Counts the colliders within half a unit of the ball's centre. More than three counts as
    /// resting on the road; fewer means the ball is in the air or off the road.
    /// </summary>
    static bool Grounded => Physics.OverlapSphere(Ball.position, 0.5f).Length > 3;
    static bool Playing(string name) => Find(name).GetComponent<AudioSource>().isPlaying;

    /// <summary>Runs until the condition holds, for at most that many seconds.</summary>
    static bool RunUntil(Func<bool> condition, float seconds = 40)
    {
        // Assumes 60 frames per second, so seconds = 8 allows at most 480 frames. The condition is
        // checked before each frame and once more at the end, so a condition met on the last frame
        // still returns true.
        for (int frame = 0; frame < seconds * 60 && !condition(); frame++) Engine.RunFrames(1);
        return condition();
    }

    static void PlayUntilGameOver()
    {
        // The 0.6 s wait lets the screen change to the game before frames are stepped one by one.
        Run("click Play", "wait 0.6");
        // Game over is detected by time stopping. The 0.1 s wait that follows lets the end panel
        // appear before the test reads it.
        Assert.True(RunUntil(() => Time.timeScale == 0));
        Run("wait 0.1");
    }

    /// <summary>The checkpoints of a road piece, by their place along it.</summary>
    static ScoreTextLook[] Checkpoints(int piece) =>
        Player.scoreController[piece].GetComponentsInChildren<ScoreTextLook>(true).OrderBy(c => c.position).ToArray();

    /// <summary>
    /// Reads the number shown on a checkpoint from the TextMesh on its first child.
    /// </summary>
    static string Label(ScoreTextLook checkpoint) => checkpoint.transform.GetChild(0).GetComponent<TextMesh>().text;

    [Fact]
    public void LaunchShowsTheMainScreenWithTheSavedChoicesAndTheRoadUnderTheBall()
    {
        // Marks first load, so the loading panel stays up for about two seconds. The saved ball 3
        // and road 12 are set together with their own item keys, and the checks below expect that
        // model and that material.
        Start(firstLoad: true, prefs: new[] { ("best_score", 7), ("muted", 1), ("current_ball", 3), ("3", 1), ("current_track", 12), ("12", 1) });
        Assert.NotNull(Find("LoadingPanel"));
        Run("wait 2.1");
        Assert.Null(Find("LoadingPanel"));
        Assert.NotNull(Find("MainScreen"));
        Assert.Null(Find("GamePlayScreen"));
        Assert.Equal("BallModel3", Ball.GetChild(0).gameObject.name);
        Assert.Equal("Road12", Player.track1.GetComponent<Renderer>().material.name);
        Assert.Equal("7", Text("BestScore"));
        Assert.Equal("Muted", Find("Managers").GetComponent<UIController>().soundButton.GetComponent<Image>().sprite.name);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Grounded);
        var math = Player.realPath[0].GetComponent<BGCcMath>();
        math.CalcPositionByClosestPoint(Ball.position, out float distance);
        // The road under the ball must run within 23 degrees of +z at launch. The tangent is taken
        // at the point on the path nearest the ball.
        Assert.True(Vector3.Angle(math.CalcTangentByDistance(distance), Vector3.forward) <= 23);
        var checkpoints = Checkpoints(0);
        // Exactly one checkpoint on the first piece is inactive: the start checkpoint, which is at
        // 30 on seed 2.
        var start = checkpoints.Single(c => !c.gameObject.activeSelf);
        Assert.Equal(30, start.position);
        // Skip(30).Take(2) picks indices 30 and 31 of the array sorted by position, so the
        // numbering begins at 1 on the start checkpoint.
        Assert.Equal(new[] { "1", "2" }, checkpoints.Skip(30).Take(2).Select(Label));
        Assert.True(Advertisement.IsReady());
        Assert.True(GoogleMobileAds.Api.RewardBasedVideoAd.Instance.IsLoaded());

        // Later loads in the same run hide the loading panel after one frame.
        Host.Start();
        // A second Host.Start in the same run, without Engine.Reset, removes the loading panel
        // within 0.05 s.
        Run("wait 0.05");
        Assert.Null(Find("LoadingPanel"));
        Assert.NotNull(Find("MainScreen"));
    }

    [Fact]
    public void PlayShowsTheGameAndStartsTimeThenTheMusic()
    {
        Start();
        Run("click Play", "wait 0.6");
        Assert.NotNull(Find("GamePlayScreen"));
        Assert.Null(Find("MainScreen"));
        Assert.Equal(1, Time.timeScale);
        // The music has not started 0.6 s after Play, but one second later it is playing.
        Assert.False(Playing("GamePlayMusic"));
        Run("wait 1");
        Assert.True(Playing("GamePlayMusic"));
    }

    [Fact]
    public void CrossingCheckpointsScoresSavesTheBestAndShowsTheNewBestOnce()
    {
        Start();
        Run("click Play", "wait 0.6");
        Assert.True(RunUntil(() => Text("Score") == "1", 8));
        Assert.True(Playing("CheckpointSound"));
        // The prefs were cleared by Engine.Reset, so a first point of 1 already beats the saved
        // best and is written at once.
        Assert.Equal(1, PlayerPrefs.GetInt("best_score"));
        Assert.False(Checkpoints(0)[30].gameObject.activeSelf);
        // The new-best image stays hidden at the first point and appears only at the second, as
        // the test name says.
        Assert.False(Player.newScoreImage.gameObject.activeSelf);
        // A crossed checkpoint is switched off, and at least one of its rigidbodies is no longer
        // kinematic.
        Assert.Contains(Checkpoints(0)[30].GetComponentsInChildren<Rigidbody>(true), part => !part.isKinematic);
        // The 0.01 margin allows for float error when the speed is held at maxSpeed.
        Assert.True(Find("Ball").GetComponent<Rigidbody>().velocity.magnitude <= Player.maxSpeed + 0.01f);
        Assert.True(RunUntil(() => Text("Score") == "2", 8));
        Assert.True(Player.newScoreImage.gameObject.activeSelf);
        Assert.Equal("2", Player.bestScoreText.text);
        Run("wait 1.1");
        // Uses == rather than Assert.Null because a destroyed Unity object compares equal to null
        // through Unity's overloaded operator while the reference itself is not null.
        Assert.True(Player.newScoreImage == null);
    }

    [Fact]
    public void SteeringRampsTheTurnAndTurnsTheRoadAndTheSkyboxOppositeWays()
    {
        Start();
        Run("click Play", "wait 0.6");
        var track = Find("Road").GetComponent<TrackController>();
        float yaw = track.transform.eulerAngles.y;
        // Normalises the yaw change to 0–360. For example, a start of 350 and a current 10 give
        // (10 - 350 + 360) % 360 = 20.
        Func<float> turned = () => (track.transform.eulerAngles.y - yaw + 360) % 360;
        Run("hold Left");
        // Holding Left sets direction to 10 at once. Two seconds of holding raise it to nearly 20,
        // and releasing sets it back to 0.
        Assert.Equal(10, track.direction);
        Run("wait 2");
        Assert.InRange(track.direction, 19.8f, 20);
        Run("release Left");
        Assert.Equal(0, track.direction);
        float left = turned();
        Assert.InRange(left, 140, 180);
        // The skybox turns by the negative of the road's turn, compared to one decimal place.
        Assert.Equal(-left, RenderSettings.skybox.GetFloat("_Rotation"), 1);

        // On the editor platform the horizontal axis steers too. One second at -1 adds about 5
        // degrees.
        Application.platform = RuntimePlatform.WindowsEditor;
        Input.horizontal = -1;
        Run("wait 1");
        Input.horizontal = 0;
        Assert.Equal(left + 5, turned(), 1);
    }

    [Fact]
    public void TheRoadPieceBehindMovesBelowAndIsNumberedOn()
    {
        Start(seed: 5);
        // Seed 5 starts the road at 39 instead of 30.
        Assert.Equal(39, Checkpoints(0).Single(c => !c.gameObject.activeSelf).position);
        Run("click Play", "wait 0.6");
        // The switch to the next road piece shows as track1 dropping below track2.
        Assert.True(RunUntil(() => Player.track1.position.y < Player.track2.position.y));
        // The piece behind is placed 258 units under the current one.
        Assert.Equal(Player.track2.position.y - 258, Player.track1.position.y, 2);
        Assert.Equal(new[] { "5", "6" }, Checkpoints(1).Take(2).Select(Label));
    }

    [Fact]
    public void TheRoadKeepsItsNumbersAcrossAFullPieceAndASecondSwitch()
    {
        // lastScore: 44 - 39 = 5 numbers the second piece, 5 + 43 = 48 the first one again.
        Start(seed: 5);
        Run("click Play", "wait 0.6");
        Assert.True(RunUntil(() => Player.track1.position.y < Player.track2.position.y));
        // Autopilot has to keep the ball on the road across the whole second piece, up to 170 s,
        // until track2 drops below track1.
        Assert.True(Autopilot(() => Player.track2.position.y < Player.track1.position.y, 170));
        Assert.Equal(new[] { "48", "49" }, Checkpoints(0).Take(2).Select(Label));
    }

    [Fact]
    public void AFallCaughtInTimeLandsTurnsTheRoadBackAndCounts()
    {
        Start();
        // Steers left long enough to leave the road, waits for the fall, then holds Right to bring
        // the road back under the ball.
        Run("click Play", "wait 1.1", "hold Left", "wait 0.7", "release Left", "wait 3", "hold Right");
        // lastSpark starts at -100, so if no sparks ever appear, frame - lastSpark is at least 100
        // and the range check fails.
        int lastSpark = -100, frame = 0;
        // Counts the frames until Fade appears and notes the last frame on which either spark
        // object existed, all within one second (60 frames).
        Assert.True(RunUntil(() =>
        {
            if (Find("LeftSparks") != null || Find("RightSparks") != null) lastSpark = frame;
            frame++;
            return Find("Fade") != null;
        }, 1));
        // Sparks must have been visible within the 20 frames before Fade appeared.
        Assert.InRange(frame - lastSpark, 0, 20);
        Assert.True(Playing("FallSound"));
        Assert.Null(Find("Shadow"));
        // Ball 3 unlocks within a second. Its locked text in the mission test below reads "Fall
        // off and land back on the road 1 times in one game".
        Assert.True(RunUntil(() => PlayerPrefs.GetInt("3") == SlideShowBallState.UNLOCK, 1));
        Run("release Right", "wait 0.2");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Find("Fade"));
        Assert.NotNull(Find("Shadow"));
        Assert.False(Playing("FallSound"));
        var math = Player.realPath[0].GetComponent<BGCcMath>();
        math.CalcPositionByClosestPoint(Ball.position, out float distance);
        // After the landing the road runs within 27 degrees of +z again.
        Assert.True(Vector3.Angle(math.CalcTangentByDistance(distance), Vector3.forward) <= 27);
    }

    [Fact]
    public void GameOverStopsTimeAndOffersARevive()
    {
        Start();
        PlayUntilGameOver();
        Assert.False(Playing("GamePlayMusic"));
        Assert.Null(Find("GamePlayScreen"));
        Assert.NotNull(Find("GameEndPanel"));
        // Four points, the four checkpoints the untouched ball crosses on seed 2.
        Assert.Equal("4", Text("EndScore"));
        Assert.Equal("5", Text("ReviveCount"));
        // AdShowTime is 0 from Start, and with that value the interstitial is shown at game over.
        Assert.Contains("InterstitialAd shown", log.ToString());
        Run("wait 0.5");
        Assert.True(Grounded);
        // After game over the ball is placed at index 33 of the sorted checkpoints. Four
        // checkpoints crossed from 30 gives 30, 31, 32 and 33.
        Assert.True((Checkpoints(0)[33].transform.position - Ball.position).magnitude < 1);
        Run("wait 6");
        // After six more seconds the revive offer is gone but the end panel stays.
        Assert.Null(Find("Revive"));
        Assert.NotNull(Find("GameEndPanel"));
    }

    [Fact]
    public void ReviveGoesOnFromTheLastCheckpointAndTheSecondReviveUnlocksBallTwo()
    {
        // One earlier revive is saved, so this revive is the second, which matches ball 2's text
        // "revive 2 times".
        Start(prefs: new[] { ("total_revive", 1) });
        PlayUntilGameOver();
        Run("click Revive", "wait 0.1");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Find("GameEndPanel"));
        Assert.NotNull(Find("GamePlayScreen"));
        Assert.Null(Find("Fade"));
        float z = Ball.position.z;
        Run("wait 1");
        Assert.True(Grounded);
        // The ball moves more than 3 units along z in one second, so play really goes on after the
        // revive.
        Assert.True(Ball.position.z > z + 3);
        Assert.Equal(2, PlayerPrefs.GetInt("total_revive"));
        Assert.Equal(SlideShowBallState.UNLOCK, PlayerPrefs.GetInt("2"));
    }

    [Fact]
    public void RestartBeginsANewGame()
    {
        Start();
        PlayUntilGameOver();
        var oldBall = Find("Ball");
        Run("click Restart", "wait 0.1");
        // The old ball was destroyed on restart; == null is used for the same reason as above.
        Assert.True(oldBall == null);
        Assert.NotNull(Find("MainScreen"));
        Assert.Null(Find("GameEndPanel"));
        Assert.Equal("0", Player.currentScoreText.text);
        Assert.Equal(0, Time.timeScale);
        // The four points of the finished game are now the best score.
        Assert.Equal("4", Text("BestScore"));
        Assert.True(Grounded);
    }

    [Fact]
    public void MissionsUnlockTheirItemsAndLockedItemsShowTheirMission()
    {
        // The saved counts sit just below the values this test expects one game to reach. The
        // checks show that only item 18 of items 17 to 19 unlocks.
        Start(prefs: new[] { ("total_game_played", 4), ("total_score", 96) });
        PlayUntilGameOver();
        Run("wait 0.5", "click Restart", "wait 0.1", "click Shop", "wait 0.6");
        // An unlocked ball that is not in use shows "Use", while a locked one shows its mission.
        Assert.Equal("Use", Text("Ball0Text"));
        Assert.Equal("Fall off and land back on the road 1 times in one game", Text("Ball3Text"));
        Assert.Equal("revive 2 times", Text("Ball2Text"));
        Assert.Equal(SlideShowBallState.UNLOCK, PlayerPrefs.GetInt("18"));
        Assert.Equal(SlideShowBallState.NORMAL, PlayerPrefs.GetInt("17"));
        Assert.Equal(SlideShowBallState.NORMAL, PlayerPrefs.GetInt("19"));
    }

    [Fact]
    public void TheShopSwapsBallsAndRoadsAndSlides()
    {
        // The value 2 for keys 3 and 12 lets ball 3 and road 12 be chosen from the shop.
        Start(prefs: new[] { ("3", 2), ("12", 2) });
        Run("click Shop", "wait 0.6");
        Assert.NotNull(Find("ShopScreen"));
        Assert.NotNull(Find("BallPanel"));
        Run("click Ball3", "wait 0.6");
        Assert.Equal("BallModel3", Ball.GetChild(0).gameObject.name);
        Assert.Equal(3, PlayerPrefs.GetInt("current_ball"));
        float x = Find("Ball3").transform.position.x;
        Run("click BallLeft", "wait 0.5");
        // BallLeft moves the slides 300 units to the left in half a second, and a swipe of 80
        // brings them back.
        Assert.Equal(x - 300, Find("Ball3").transform.position.x, 1);
        Run("swipe BallPanel 80", "wait 0.5");
        Assert.Equal(x, Find("Ball3").transform.position.x, 1);
        Run("click TrackTab", "wait 0.6");
        Assert.Null(Find("BallPanel"));
        Run("click Road12", "wait 0.6");
        // A chosen road material goes onto both road pieces.
        Assert.Equal("Road12", Player.track1.GetComponent<Renderer>().material.name);
        Assert.Equal("Road12", Player.track2.GetComponent<Renderer>().material.name);
        Run("click Back", "wait 0.6");
        Assert.NotNull(Find("MainScreen"));
        Assert.Null(Find("ShopScreen"));
    }

    [Fact]
    public void SettingsSlideOutAndTheMusicButtonTogglesSound()
    {
        Start();
        var music = Find("Managers").GetComponent<UIController>().soundButton;
        Run("click Setting");
        Assert.True(Playing("Setting"));
        Run("wait 1.5");
        // Compares the formatted vectors rather than the floats.
        Assert.Equal(new Vector3(150, -50, 0).ToString(), music.transform.localPosition.ToString());
        Run("click Music", "wait 1.1");
        Assert.Equal(1, PlayerPrefs.GetInt("muted"));
        Assert.Equal("Muted", music.GetComponent<Image>().sprite.name);
        Run("click Music", "wait 1.1");
        Assert.Equal(0, PlayerPrefs.GetInt("muted"));
        Assert.Equal("Unmuted", music.GetComponent<Image>().sprite.name);
        // Unmuting restarts the game music even on the main screen.
        Assert.True(Playing("GamePlayMusic"));
        Run("click Favorite");
        Assert.Contains("OpenURL https://", log.ToString());
        Run("click Setting", "wait 1.5");
        // Closing the settings removes the Music button from the scene.
        Assert.Null(Find("Music"));
    }

    [Fact]
    public void TheBackKeyOffersToQuitFromTheMainScreenOnly()
    {
        Start();
        Run("key Escape", "wait 0.1");
        Assert.NotNull(Find("ExitScreen"));
        Run("click No", "wait 0.6");
        Assert.NotNull(Find("MainScreen"));
        Run("key Escape", "wait 0.1", "click Yes", "wait 0.6");
        Assert.True(Application.quitRequested);

        // A second Start inside the same test resets everything before the in-game check.
        Start();
        Run("click Play", "wait 0.6", "key Escape", "wait 0.1");
        Assert.Null(Find("ExitScreen"));
        Assert.NotNull(Find("GamePlayScreen"));
    }

    [Fact]
    public void PauseStopsARunAndContinueResumesIt()
    {
        Start();
        Run("pause");
        // Pause on the main screen shows no pause screen. Only a game in play is paused.
        Assert.Null(Find("PauseScreen"));
        Run("resume", "click Play", "wait 0.6", "pause", "wait 0.1");
        Assert.NotNull(Find("PauseScreen"));
        Assert.Equal(0, Time.timeScale);
        Run("resume", "click Continue", "wait 0.6");
        Assert.Null(Find("PauseScreen"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TheViewFollowsTheBall()
    {
        Start();
        Vector3 camera = Find("Main Camera").transform.position - Ball.position;
        Vector3 shadow = Find("Shadow").transform.position - Ball.position;
        var planet = Find("Planets").transform.GetChild(0);
        float spin = planet.rotation.w;
        Run("click Play", "wait 3");
        // The camera and the shadow keep the offsets they had from the ball before Play. The
        // shadow's allowed error is a hundred times smaller than the camera's.
        Assert.True((Find("Main Camera").transform.position - Ball.position - camera).magnitude < 1);
        Assert.True((Find("Shadow").transform.position - Ball.position - shadow).magnitude < 0.01f);
        Assert.True((Find("Tail").transform.position - Ball.position).magnitude < 1);
        Assert.True(Math.Abs(Find("Target").transform.position.x - Ball.position.x) < 0.5f);
        Assert.InRange(Find("Target").transform.position.z - Ball.position.z, 2.5f, 5);
        Assert.Equal(Ball.position.x + 0.4f, Find("RightMarker").transform.position.x, 3);
        // BigPlanet stays 150 units below the ball.
        Assert.Equal(Ball.position.y - 150, Find("BigPlanet").transform.position.y, 3);
        Assert.NotEqual(spin, planet.rotation.w);
        Assert.True(RunUntil(() => Find("Fade") != null));
        Assert.True(Find("Fade").GetComponent<Animator>().GetBool("start"));
    }

    [Fact]
    public void NoReviveIsOfferedForAScoreOfZero()
    {
        Start();
        // Two seconds of steering left throw the ball off the road before its first checkpoint.
        Run("click Play", "wait 0.6", "hold Left", "wait 2", "release Left");
        Assert.True(RunUntil(() => Time.timeScale == 0));
        Run("wait 0.1");
        Assert.Equal("0", Text("EndScore"));
        Assert.Null(Find("Revive"));
        // The road goes back to the checkpoint the game started on and stops turning.
        Run("wait 2");
        Quaternion turn = Ball.rotation;
        Run("wait 1");
        Assert.Equal(turn, Ball.rotation);
        // Index 29 of the sorted checkpoints is where the ball is put back.
        Assert.True((Checkpoints(0)[29].transform.position - Ball.position).magnitude < 1);
    }

    [Fact]
    public void TheInterstitialIsAskedForOnTheFirstOfEachThreeGameOversOnly()
    {
        Start();
        // Starts the counter at 1. After one game over it is 2, and after the next it wraps to 0,
        // so the counter cycles through three values.
        Constant.AdShowTime = 1;
        PlayUntilGameOver();
        Assert.Equal(2, Constant.AdShowTime);
        Run("click Restart", "wait 0.1");
        PlayUntilGameOver();
        Assert.Equal(0, Constant.AdShowTime);
        // Neither game over here logs "Enter Ads".
        Assert.DoesNotContain("Enter Ads", log.ToString());
    }

    [Fact]
    public void ASkippedVideoGivesNoRevive()
    {
        Start();
        PlayUntilGameOver();
        // A skipped video leaves time stopped, the end panel up and the revive count unchanged.
        Advertisement.result = ShowResult.Skipped;
        Run("click Revive", "wait 0.5");
        Assert.Equal(0, Time.timeScale);
        Assert.NotNull(Find("GameEndPanel"));
        Assert.Equal(0, PlayerPrefs.GetInt("total_revive"));
    }

    [Fact]
    public void OnlyUnlockedItemsCanBeChosenAndTheChoiceIsKept()
    {
        // Only ball 4 is made choosable. Ball 0 stays locked, so clicking it keeps the default
        // BallModel1.
        Start(prefs: new[] { ("4", 2) });
        Run("click Shop", "wait 0.6", "click Ball0", "wait 0.6");
        Assert.Equal("BallModel1", Ball.GetChild(0).gameObject.name);
        Assert.Equal(SlideShowBallState.NORMAL, PlayerPrefs.GetInt("0"));
        Run("click Ball4", "wait 0.6");
        Assert.Equal("BallModel4", Ball.GetChild(0).gameObject.name);
        // Choosing ball 4 marks it CURRENT and sets ball 1, the previous choice, back to UNLOCK.
        Assert.Equal(SlideShowBallState.CURRENT, PlayerPrefs.GetInt("4"));
        Assert.Equal(SlideShowBallState.UNLOCK, PlayerPrefs.GetInt("1"));

        // Relaunching without Engine.Reset keeps the choice. The current ball's text is empty,
        // while the ball it replaced shows "Use".
        Host.Start();
        Run("wait 0.5", "click Shop", "wait 0.6");
        Assert.Equal("BallModel4", Ball.GetChild(0).gameObject.name);
        Assert.Equal("Use", Text("Ball1Text"));
        Assert.Equal("", Text("Ball4Text"));
    }

    [Fact]
    public void GamesMissionsFireOnTheirExactCount()
    {
        Start(prefs: new[] { ("total_game_played", 5) });
        PlayUntilGameOver();
        // The played count rises by exactly one per game. Item 0's mission does not fire at 6.
        Assert.Equal(6, PlayerPrefs.GetInt("total_game_played"));
        Assert.Equal(SlideShowBallState.NORMAL, PlayerPrefs.GetInt("0"));
    }

    [Fact]
    public void FallAndLandMissionsCountLandingsInAGameAndInAllGamesButNotGameOvers()
    {
        Start(prefs: new[] { ("total_fall_and_land", 24) });
        // Leaves the road with a short Right, then holds Left so the ball lands back on it. One
        // landing completes ball 3's mission and, together with the 24 saved, item 10's.
        Run("click Play", "wait 5.6", "hold Right", "wait 0.4", "release Right", "wait 2", "hold Left");
        Assert.True(RunUntil(() => PlayerPrefs.GetInt("3") == SlideShowBallState.UNLOCK, 1));
        Assert.Equal(SlideShowBallState.UNLOCK, PlayerPrefs.GetInt("10"));
        Run("release Left");
        // After each game over the road is put back under the ball, which is no landing.
        Assert.True(RunUntil(() => Time.timeScale == 0));
        Run("wait 0.5", "click Revive");
        Assert.True(RunUntil(() => Time.timeScale == 0));
        Run("wait 0.5");
        // Two game overs follow, one after the revive, and the count is still 25: putting the road
        // back is not counted as a landing.
        Assert.Equal(25, PlayerPrefs.GetInt("total_fall_and_land"));
    }

    [Fact]
    public void MutedMeansNoMusicNoCheckpointSoundAndNoButtonSound()
    {
        Start(prefs: new[] { ("muted", 1) });
        var press = Find("Play").GetComponent<AudioSource>();
        Run("click Play", "wait 1.7");
        // The Play button's own AudioSource stays silent too.
        Assert.False(press.isPlaying || Playing("GamePlayMusic"));
        Assert.True(RunUntil(() => Text("Score") == "1", 8));
        Assert.False(Playing("CheckpointSound"));
    }

    /// <summary>
    /// Plays as a player does, holding Left or Right to keep the road under the ball, until the
    /// condition holds or the time is over.
    /// </summary>
    static bool Autopilot(Func<bool> condition, float seconds)
    {
        var track = Find("Road").GetComponent<TrackController>();
        string held = null;
        // Each step lasts 0.1 s (6 frames at 60 per second). The loop ends early when time stops,
        // because a game over cannot be steered out of.
        for (float t = 0; t < seconds && !condition() && Time.timeScale != 0; t += 0.1f)
        {
            // Uses the road path whose closest point is nearest the ball, since the ball can be
            // near either piece.
            var math = Player.realPath.Select(p => p.GetComponent<BGCcMath>())
                .OrderBy(m => (m.CalcPositionByClosestPoint(Ball.position, out _) - Ball.position).sqrMagnitude).First();
            Vector3 point = math.CalcPositionByClosestPoint(Ball.position, out float distance);
            Vector3 tangent = math.CalcTangentByDistance(distance);
            // Heading is the road's direction in degrees from +z, positive toward +x.
            double heading = Math.Atan2(tangent.x, tangent.z) * 180 / Math.PI;
            // The y of the cross product is signed by the side of the road the ball is on. For
            // tangent (0,0,1) and the ball 5 units toward +x, y = 1·5 - 0 = 5, so aim = 10.
            // Clamping keeps aim within ±30.
            double aim = Math.Clamp(Vector3.Cross(tangent, Ball.position - point).y * 2, -30, 30);
            // Gives a 3-degree dead band. In the example, heading 0 < 10 - 3, so Left is held.
            string wanted = heading < aim - 3 ? "Left" : heading > aim + 3 ? "Right" : null;
            // Sends commands only when the wanted key changes and releases the old key before
            // holding the new one, so both keys are never held at once.
            if (wanted != held)
            {
                if (held != null) Run("release " + held);
                if (wanted != null) Run("hold " + wanted);
                held = wanted;
            }
            Engine.RunFrames(6);
        }
        // Returns the condition itself, so running out of time or a game over gives false.
        return condition();
    }
}
