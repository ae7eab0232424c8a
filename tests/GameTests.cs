using System;
using System.IO;
using System.Linq;
using BansheeGz.BGSpline.Components;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Plays the Main scene through the host's commands. On seed 2 the road starts at checkpoint 30
/// and a ball left alone crosses four checkpoints, then rolls off the road.
/// </summary>
public class GameTests
{
    readonly StringWriter log = new StringWriter();

    void Start(int seed = 2, bool firstLoad = false, params (string key, int value)[] prefs)
    {
        Engine.Reset();
        Constant.IsFirstTime = firstLoad;
        Constant.AdShowTime = 0;
        foreach (var (key, value) in prefs) PlayerPrefs.SetInt(key, value);
        Console.SetOut(log);
        Host.Start();
        UnityEngine.Random.InitState(seed);
        Run("wait 1");
    }

    static void Run(params string[] commands)
    {
        foreach (var command in commands) Host.Execute(command);
    }

    static GameObject Find(string name) => GameObject.Find(name);
    static string Text(string name) => Find(name).GetComponent<Text>().text;
    static PlayerController Player => Find("Ball").GetComponent<PlayerController>();
    static Transform Ball => Find("Ball").transform;
    static bool Grounded => Physics.OverlapSphere(Ball.position, 0.5f).Length > 3;
    static bool Playing(string name) => Find(name).GetComponent<AudioSource>().isPlaying;

    /// <summary>Runs until the condition holds, for at most that many seconds.</summary>
    static bool RunUntil(Func<bool> condition, float seconds = 40)
    {
        for (int frame = 0; frame < seconds * 60 && !condition(); frame++) Engine.RunFrames(1);
        return condition();
    }

    static void PlayUntilGameOver()
    {
        Run("click Play", "wait 0.6");
        Assert.True(RunUntil(() => Time.timeScale == 0));
    }

    /// <summary>The checkpoints of a road piece, by their place along it.</summary>
    static ScoreTextLook[] Checkpoints(int piece) =>
        Player.scoreController[piece].GetComponentsInChildren<ScoreTextLook>(true).OrderBy(c => c.position).ToArray();

    static string Label(ScoreTextLook checkpoint) => checkpoint.transform.GetChild(0).GetComponent<TextMesh>().text;

    [Fact]
    public void LaunchShowsTheMainScreenWithTheSavedChoicesAndTheRoadUnderTheBall()
    {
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
        Assert.True(Vector3.Angle(math.CalcTangentByDistance(distance), Vector3.forward) <= 23);
        var checkpoints = Checkpoints(0);
        var start = checkpoints.Single(c => !c.gameObject.activeSelf);
        Assert.Equal(30, start.position);
        Assert.Equal(new[] { "1", "2" }, checkpoints.Skip(30).Take(2).Select(Label));
        Assert.True(Advertisement.IsReady());
        Assert.True(GoogleMobileAds.Api.RewardBasedVideoAd.Instance.IsLoaded());
    }

    [Fact]
    public void PlayShowsTheGameAndStartsTimeThenTheMusic()
    {
        Start();
        Run("click Play", "wait 0.6");
        Assert.NotNull(Find("GamePlayScreen"));
        Assert.Null(Find("MainScreen"));
        Assert.Equal(1, Time.timeScale);
        Assert.False(Playing("Music"));
        Run("wait 1");
        Assert.True(Playing("Music"));
    }

    [Fact]
    public void CrossingCheckpointsScoresSavesTheBestAndShowsTheNewBestOnce()
    {
        Start();
        Run("click Play", "wait 0.6");
        Assert.True(RunUntil(() => Text("Score") == "1", 8));
        Assert.True(Playing("CheckpointSound"));
        Assert.Equal(1, PlayerPrefs.GetInt("best_score"));
        Assert.False(Checkpoints(0)[30].gameObject.activeSelf);
        Assert.False(Player.newScoreImage.gameObject.activeSelf);
        Assert.Contains(Checkpoints(0)[30].GetComponentsInChildren<Rigidbody>(true), part => !part.isKinematic);
        Assert.True(Find("Ball").GetComponent<Rigidbody>().velocity.magnitude <= Player.maxSpeed + 0.01f);
        Assert.True(RunUntil(() => Text("Score") == "2", 8));
        Assert.True(Player.newScoreImage.gameObject.activeSelf);
        Assert.Equal("2", Player.bestScoreText.text);
        Run("wait 1.1");
        Assert.True(Player.newScoreImage == null);
    }

    [Fact]
    public void SteeringRampsTheTurnAndTurnsTheRoadAndTheSkyboxOppositeWays()
    {
        Start();
        Run("click Play", "wait 0.6");
        var track = Find("Road").GetComponent<TrackController>();
        float yaw = track.transform.eulerAngles.y;
        Func<float> turned = () => (track.transform.eulerAngles.y - yaw + 360) % 360;
        Run("hold Left");
        Assert.Equal(10, track.direction);
        Run("wait 2");
        Assert.InRange(track.direction, 19.8f, 20);
        Run("release Left");
        Assert.Equal(0, track.direction);
        float left = turned();
        Assert.InRange(left, 140, 180);
        Assert.Equal(-left, RenderSettings.skybox.GetFloat("_Rotation"), 1);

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
        Assert.Equal(39, Checkpoints(0).Single(c => !c.gameObject.activeSelf).position);
        Run("click Play", "wait 0.6");
        Assert.True(RunUntil(() => Player.track1.position.y < Player.track2.position.y));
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
        Assert.True(Autopilot(() => Player.track2.position.y < Player.track1.position.y, 170));
        Assert.Equal(new[] { "48", "49" }, Checkpoints(0).Take(2).Select(Label));
    }

    /// <summary>
    /// Plays as a player does, holding Left or Right to keep the road under the ball, until the
    /// condition holds or the time is over.
    /// </summary>
    static bool Autopilot(Func<bool> condition, float seconds)
    {
        var track = Find("Road").GetComponent<TrackController>();
        string held = null;
        for (float t = 0; t < seconds && !condition() && Time.timeScale != 0; t += 0.1f)
        {
            var math = Player.realPath.Select(p => p.GetComponent<BGCcMath>())
                .OrderBy(m => (m.CalcPositionByClosestPoint(Ball.position, out _) - Ball.position).sqrMagnitude).First();
            Vector3 point = math.CalcPositionByClosestPoint(Ball.position, out float distance);
            Vector3 tangent = math.CalcTangentByDistance(distance);
            double heading = Math.Atan2(tangent.x, tangent.z) * 180 / Math.PI;
            double aim = Math.Clamp(Vector3.Cross(tangent, Ball.position - point).y * 2, -30, 30);
            string wanted = heading < aim - 3 ? "Left" : heading > aim + 3 ? "Right" : null;
            if (wanted != held)
            {
                if (held != null) Run("release " + held);
                if (wanted != null) Run("hold " + wanted);
                held = wanted;
            }
            Engine.RunFrames(6);
        }
        return condition();
    }
}
