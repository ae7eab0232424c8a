/*
 * Builds the Main scene in code. Register gives the engine Build under the name Main, and the
 * engine runs Build on the frame after the scene is requested. Build creates every object with its
 * components, fills the fields the game's scripts read and wires the button listeners, with
 * helpers for plain objects, UI elements, labels, buttons and each larger part. Objects under the
 * inactive Prefabs root get no messages and GameObject.Find does not see them; they are reached
 * only through the fields they are assigned to. Because Build runs while the engine is loading, no
 * script gets Awake or OnEnable until it returns, so fields may be set in any order.
 */
using System;
using System.Linq;
using BansheeGz.BGSpline.Components;
using BansheeGz.BGSpline.Curve;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The Main scene, built in code as the scene file would hold it: objects, components, field
/// values and button wiring. Art is a blank placeholder: named sprites and materials, no meshes.
/// </summary>
public static class MainScene
{
    /// <summary>Each road piece is one turn of a downward spiral, this long and this deep.</summary>
    const float PieceLength = 43 * 50, PieceDrop = 258, RoadWidth = 40, RoadThickness = 8;
    /// <summary>
    /// With 240 segments, each segment is 2150 / 240 ≈ 8.958 long and falls 258 / 240 = 1.075.
    /// </summary>
    const int Segments = 240;

    /// <summary>
    /// Registering does not build anything: Build runs when a frame processes
    /// SceneManager.LoadScene("Main").
    /// </summary>
    public static void Register() => Engine.RegisterScene("Main", Build);

    /// <summary>
    /// SetParent with false keeps the local values, so a new object sits at its parent's origin. A
    /// null parent makes a root object.
    /// </summary>
    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var g = new GameObject(name, components);
        g.transform.SetParent(parent, false);
        return g;
    }

    /// <summary>
    /// Passing the RectTransform type gives the object a RectTransform. x and y are local offsets
    /// within the parent.
    /// </summary>
    static GameObject Ui(string name, Transform parent, float x = 0, float y = 0)
    {
        var g = Make(name, parent, typeof(RectTransform));
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    static Text Label(string name, Transform parent, string text)
    {
        var t = Ui(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// Listeners are added, and later run, in argument order.
    /// </summary>
    static Button MakeButton(string name, Transform parent, float x, float y, params UnityAction[] onClick)
    {
        var g = Ui(name, parent, x, y);
        g.AddComponent<Image>();
        g.AddComponent<JButton>();
        var button = g.AddComponent<Button>();
        foreach (var call in onClick) button.onClick.AddListener(call);
        return button;
    }

    static void Build()
    {
        // Made inactive first, so everything built under it stays out of Find, FindObjectsOfType
        // and the frame loop.
        var prefabs = Make("Prefabs", null);
        prefabs.SetActive(false);

        var ball = Make("Ball", null, typeof(Rigidbody), typeof(SphereCollider));
        ball.tag = "Player";
        Make("BallModel", ball.transform, typeof(Renderer));
        var player = ball.AddComponent<PlayerController>();
        player.force = 5;
        player.offset = -2;

        var road = Make("Road", null);
        var track = road.AddComponent<TrackController>();
        track.target = ball.transform;
        // Built before the pieces, because each piece's ScoreController receives it as number.
        var checkpoint = Checkpoint(prefabs.transform);
        // Road1 sits at height 0 and Road2 one drop lower, at -258. Road2's start lies PieceDrop
        // above its origin, which is exactly Road1's low end at the world origin.
        var pieces = new[] { Piece("Road1", road.transform, 0, checkpoint), Piece("Road2", road.transform, -PieceDrop, checkpoint) };
        track.track1 = pieces[0].gameObject;
        track.track2 = pieces[1].gameObject;
        player.trackController = track;
        player.trackTransform = road.transform;
        player.track1 = pieces[0].transform;
        player.track2 = pieces[1].transform;
        player.realTrack = new[] { pieces[0].transform, pieces[1].transform };
        player.realPath = pieces.Select(p => p.curve).ToArray();
        player.scoreController = pieces;

        // Each sound has its own object, and that object's name is what the host's show command
        // lists while the sound plays.
        player.gamePlay = Make("GamePlayMusic", null).AddComponent<AudioSource>();
        player.checkpointAudioSource = Make("CheckpointSound", null).AddComponent<AudioSource>();
        player.gameEndAudioSource = Make("FallSound", null).AddComponent<AudioSource>();

        var managers = Make("Managers", null);
        var ui = managers.AddComponent<UIController>();
        var ad = managers.AddComponent<AdMob>();
        managers.AddComponent<MissionController>();
        ui.Player = ball;
        ui.mutedSprite = new Sprite { name = "Muted" };
        ui.unmutedSprite = new Sprite { name = "Unmuted" };

        // The host's show command treats every direct child of Canvas as a screen and lists the
        // active ones by name.
        var canvas = Make("Canvas", null, typeof(RectTransform)).transform;
        var main = Ui("MainScreen", canvas);
        var gamePlay = Ui("GamePlayScreen", canvas);
        var shop = Ui("ShopScreen", canvas);
        var exit = Ui("ExitScreen", canvas);
        ui.screens = new[] { main, gamePlay, shop, exit };

        // UIController.OnClickPlay runs before PlayerController.OnClickPlay, the order they are
        // passed in.
        MakeButton("Play", main.transform, 0, -100, ui.OnClickPlay, player.OnClickPlay);
        MakeButton("Shop", main.transform, -150, -250, ui.OnClickShop);
        // This button gets its listener below, once the setting panel exists.
        var setting = MakeButton("Setting", main.transform, 150, -250);
        Label("BestScore", main.transform, "0").gameObject.AddComponent<BestScoreTextController>();
        var settingPanel = Ui("SettingPanel", main.transform).AddComponent<SettingPanel>();
        setting.onClick.AddListener(settingPanel.OnClickSetting);
        var favorite = MakeButton("Favorite", settingPanel.transform, 150, -150, ui.OnClickFavorite);
        var music = MakeButton("Music", settingPanel.transform, 150, -50);
        // A lambda is needed because the UI handler takes the button. The player's handler takes
        // no argument, so it fits UnityAction directly.
        music.onClick.AddListener(() => ui.OnMuteSound(music));
        music.onClick.AddListener(player.OnMuteSound);
        ui.soundButton = music;
        // These casts hold because Ui always gives the object a RectTransform.
        settingPanel.origin = (RectTransform)setting.transform;
        settingPanel.favorite = (RectTransform)favorite.transform;
        settingPanel.music = (RectTransform)music.transform;

        player.currentScoreText = Label("Score", gamePlay.transform, "0");
        // Left gets a speed limit of 20 and Right gets -20. Steering also uses the sign to place
        // each button on its side.
        ui.leftButton = Steering("Left", gamePlay.transform, track, 20);
        ui.rightButton = Steering("Right", gamePlay.transform, track, -20);
        player.gamePlayScreen = gamePlay;

        var shopController = shop.AddComponent<ShopController>();
        MakeButton("BallTab", shop.transform, -100, 300, shopController.OnClickBall);
        MakeButton("TrackTab", shop.transform, 100, 300, shopController.OnClickTrack);
        shopController.ball = Ui("Balls", shop.transform);
        shopController.track = Ui("Tracks", shop.transform);
        // The tracks page starts hidden, so the balls page shows first.
        shopController.track.SetActive(false);
        // Ball items get indexes 0 to 9 and road items 10 to 19, so the items unlocked at start
        // are the second ball and the sixth road.
        var ballItems = Items("Ball", shopController.ball.transform, 0, player, prefabs.transform);
        var trackItems = Items("Road", shopController.track.transform, 10, player, prefabs.transform);
        player.ballButtons = ballItems;
        player.trackButtons = trackItems;
        MakeButton("Back", shop.transform, 0, -300, ui.GotoMain);

        Label("ExitText", exit.transform, "Exit?");
        MakeButton("Yes", exit.transform, -100, 0, ui.OnClickYes);
        MakeButton("No", exit.transform, 100, 0, ui.OnClickNo);

        ui.pauseScreen = Ui("PauseScreen", canvas);
        MakeButton("Continue", ui.pauseScreen.transform, 0, 0, ui.OnClickContinue);

        var end = Ui("GameEndPanel", canvas);
        var gameEnd = end.AddComponent<GameEndController>();
        // The same Text serves as the end panel's score and as PlayerController.scoreText.
        gameEnd.currentScoreText = player.scoreText = Label("EndScore", end.transform, "0");
        player.bestScoreText = Label("EndBest", end.transform, "0");
        var revive = MakeButton("Revive", end.transform, 0, -100);
        var reviveController = revive.gameObject.AddComponent<ReviveController>();
        reviveController.reviveText = Label("ReviveCount", revive.transform, "5");
        // On a revive click, ReviveController runs first, then AdMob.
        revive.onClick.AddListener(reviveController.OnClickRevive);
        revive.onClick.AddListener(ad.OnClickRevive);
        gameEnd.reviveGameObject = revive.gameObject;
        MakeButton("Restart", end.transform, 0, -250, ui.OnRestartGame);
        var newBest = Ui("NewBest", end.transform);
        player.newScoreImage = newBest.AddComponent<Image>();
        newBest.AddComponent<NewScoreController>();
        newBest.SetActive(false);
        player.bestScore = end;

        // The loading panel stays active, unlike the overlays hidden below.
        Ui("LoadingPanel", canvas).AddComponent<LoadingPanelController>();
        var fade = Ui("Fade", canvas);
        fade.AddComponent<Animator>();
        fade.AddComponent<FadeInController>();
        player.fadeIn = fade;
        // These are hidden while the scene is loading, so no OnDisable is sent. Their behaviours
        // get no Awake until the object is later shown.
        foreach (var hidden in new[] { exit, shop, gamePlay, ui.pauseScreen, end, fade }) hidden.SetActive(false);

        // Two markers follow the ball at its sides; the side points follow them and spark when
        // one leaves the road while the other stays on it.
        var sides = new[] { SidePoint("Left", -0.4f, ball.transform), SidePoint("Right", 0.4f, ball.transform) };
        // Each side point refers to the other, so the pair can only be linked after both exist.
        sides[0].side = sides[1];
        sides[1].side = sides[0];

        var camera = Make("Main Camera", null, typeof(AudioListener));
        // The camera starts 3 above and 8 behind the ball, which starts at the world origin.
        camera.transform.position = new Vector3(0, 3, -8);
        camera.AddComponent<CameraController>().target = ball.transform;
        var shadow = Make("Shadow", null);
        shadow.transform.position = new Vector3(0, -0.49f, 0);
        shadow.AddComponent<ShadowController>().target = ball.transform;
        player.shadow = shadow;
        Make("Tail", null).AddComponent<PlayerTailController>().target = ball.transform;
        var target = Make("Target", null);
        target.transform.position = new Vector3(0, 0, 5);
        target.AddComponent<TargetController>().target = ball.transform;

        // The planet template lives under Prefabs, so it stays inactive and is reached only
        // through spawner.planet.
        var planet = Make("Planet", prefabs.transform, typeof(Renderer), typeof(PlanetController));
        var spawner = Make("Planets", null).AddComponent<PlanetSpawner>();
        spawner.planet = planet;
        spawner.planetMaterial = new[] { "Red", "Blue", "Sand" }.Select(n => new Material { name = n }).ToArray();
        var bigPlanet = Make("BigPlanet", null, typeof(Renderer));
        // BigPlanet's height of -150 equals the offset given to its PlanetMovement below.
        bigPlanet.transform.position = new Vector3(300, -150, 600);
        var movement = bigPlanet.AddComponent<PlanetMovement>();
        movement.player = ball;
        movement.offset = -150;
        RenderSettings.skybox = new Material { name = "Skybox" };
    }

    /// <summary>
    /// A road piece: its origin is its low end, its curve one turn of a spiral whose start lies
    /// PieceDrop straight above, and its surface boxes 0.3 below the curve, so that a ball
    /// centred on the curve rests on the road once the road is dropped by 0.2.
    /// </summary>
    static ScoreController Piece(string name, Transform parent, float y, GameObject checkpoint)
    {
        var piece = Make(name, parent, typeof(Renderer), typeof(BGCurve), typeof(BGCcMath));
        piece.transform.localPosition = new Vector3(0, y, 0);
        // step is the turn angle per segment, 2π / 240 ≈ 0.02618 rad. chord and drop are a
        // segment's length along the road and its fall, ≈ 8.958 and 1.075.
        float step = 2 * MathF.PI / Segments, chord = PieceLength / Segments, drop = PieceDrop / Segments;
        // The horizontal part of a segment, √(chord² − drop²) ≈ 8.894, must equal the circle chord
        // 2·r·sin(step/2). Solving gives r ≈ 339.7, which makes each segment's 3D length exactly
        // chord.
        float radius = MathF.Sqrt(chord * chord - drop * drop) / (2 * MathF.Sin(step / 2));
        // Point i lies at angle i·step on a circle whose centre is r along x from the start, and
        // it sits i·drop lower. The 241 points run from (0, 258, 0) back to (0, 0, 0) straight
        // below.
        var points = Enumerable.Range(0, Segments + 1)
            .Select(i => new Vector3(radius - radius * MathF.Cos(i * step), PieceDrop - i * drop, radius * MathF.Sin(i * step))).ToArray();
        var curve = piece.GetComponent<BGCurve>();
        curve.points = points;
        // There is one box per segment, 240 in all, each spanning points i−1 and i.
        for (int i = 1; i <= Segments; i++)
        {
            var box = Make("RoadBox", piece.transform, typeof(BoxCollider));
            box.tag = "track";
            box.AddComponent<PathColliderModel>().position = i;
            // The box faces along its segment, so its local z runs down the road.
            var rotation = Quaternion.LookRotation(points[i] - points[i - 1]);
            box.transform.localRotation = rotation;
            // The box is centred at the segment's midpoint, then moved down 0.3 plus half its
            // thickness, 4.3 in all, in its own tilted frame. Its top face therefore lies 0.3
            // below the curve.
            box.transform.localPosition = (points[i] + points[i - 1]) / 2 + rotation * new Vector3(0, -0.3f - RoadThickness / 2, 0);
            // Each box reaches over half of each neighbour, so that a side point leaves a box
            // just before it touches the one after next: it is then always on the road's boxes.
            box.GetComponent<BoxCollider>().size = new Vector3(RoadWidth, RoadThickness, 2 * chord - 1.07f);
        }
        var score = piece.AddComponent<ScoreController>();
        score.curve = curve;
        score.number = checkpoint;
        // boxCount times gap, 43 × 50, equals PieceLength, 2150.
        score.boxCount = 43;
        score.gap = 50;
        return score;
    }

    /// <summary>
    /// The checkpoint prefab: its child 0 holds the number and the trigger spanning the road, and
    /// a piece lies on the road just before it, for the ball to knock off.
    /// </summary>
    static GameObject Checkpoint(Transform prefabs)
    {
        var root = Make("Checkpoint", prefabs, typeof(ScoreTextLook));
        var gate = Make("Gate", root.transform, typeof(TextMesh), typeof(Renderer), typeof(BoxCollider));
        gate.tag = "Checkpoint";
        var trigger = gate.GetComponent<BoxCollider>();
        trigger.isTrigger = true;
        // The trigger spans the road's full width of 40. It is 3 high and 0.5 deep.
        trigger.size = new Vector3(RoadWidth, 3, 0.5f);
        var movement = gate.AddComponent<CheckpointMovement>();
        movement.parent = root;
        movement.text = gate.GetComponent<TextMesh>();
        var part = Make("Piece", root.transform, typeof(Rigidbody), typeof(BoxCollider), typeof(CheckpointParts));
        // The piece is 0.05 thick and sits 0.275 down, so its bottom is 0.3 below the checkpoint's
        // origin. That is the same depth as a road top below the curve, 2 ahead of the gate.
        part.transform.localPosition = new Vector3(0, -0.275f, 2);
        // Kinematic, so physics does not move it.
        part.GetComponent<Rigidbody>().isKinematic = true;
        part.GetComponent<BoxCollider>().size = new Vector3(RoadWidth, 0.05f, 0.3f);
        return root;
    }

    static GameObject Steering(string name, Transform parent, TrackController track, float speedLimit)
    {
        // A negative limit (Right) places the button at x 200 and a positive one (Left) at x −200,
        // both at y −300.
        var g = Ui(name, parent, speedLimit < 0 ? 200 : -200, -300);
        g.AddComponent<Image>();
        g.AddComponent<JButton>();
        var direction = g.AddComponent<Direction>();
        direction.player = track;
        direction.speedLimit = speedLimit;
        return g;
    }

    /// <summary>A slide show of ten items; 1 and 15, the defaults with no mission, start unlocked.</summary>
    static Button[] Items(string kind, Transform parent, int firstIndex, PlayerController player, Transform prefabs)
    {
        var slideShow = Ui(kind + "Panel", parent).AddComponent<BallSlideShow>();
        MakeButton(kind + "Left", parent, -400, 0, () => slideShow.SlideLeft(-1));
        MakeButton(kind + "Right", parent, 400, 0, () => slideShow.SlideRight(1));
        var items = new Button[10];
        for (int i = 0; i < 10; i++)
        {
            int index = firstIndex + i;
            // Items are 300 apart, from x −600 for the first to 2100 for the tenth, so the third
            // sits at the centre of the panel.
            var item = MakeButton(kind + index, slideShow.transform, (i - 2) * 300, 0);
            var slide = item.gameObject.AddComponent<SlideShowBall>();
            // ball is true only for the slide show built with firstIndex 0, which is the balls
            // page.
            slide.ball = firstIndex == 0;
            slide.ballIndex = index;
            slide.ballStatus = index == 1 || index == 15 ? SlideShowBallState.UNLOCK : SlideShowBallState.NORMAL;
            slide.item = item.GetComponent<Image>();
            slide.title = Label(kind + index + "Text", item.transform, "");
            slide.current = new Sprite { name = "Current" };
            slide.bg = new Sprite { name = "Background" };
            // A ball item gets its own inactive model under Prefabs. A road item gets only a named
            // material.
            if (slide.ball) slide.prefab = Make("BallModel" + index, prefabs, typeof(Renderer));
            else slide.mat = new Material { name = "Road" + index };
            var button = item;
            // The choice between OnBallSelected and OnTrackSelected depends on slide.ball, and the
            // handler receives the clicked item's button.
            item.onClick.AddListener(() => (slide.ball ? (Action<Button>)player.OnBallSelected : player.OnTrackSelected)(button));
            items[i] = item;
        }
        return items;
    }

    static SideParticleController SidePoint(string name, float move, Transform ball)
    {
        // move is −0.4 for Left and 0.4 for Right, the side each marker keeps from the ball.
        var marker = Make(name + "Marker", null).AddComponent<ParticleController>();
        marker.targetTransform = ball;
        marker.move = move;
        var point = Make(name + "Side", null, typeof(SphereCollider), typeof(Rigidbody), typeof(SidePointController));
        var sphere = point.GetComponent<SphereCollider>();
        sphere.isTrigger = true;
        // A trigger sphere of radius 0.6 reports overlaps with the road boxes instead of colliding
        // with them.
        sphere.radius = 0.6f;
        point.GetComponent<Rigidbody>().isKinematic = true;
        point.GetComponent<SidePointController>().target = marker.transform;
        var side = point.AddComponent<SideParticleController>();
        side.particleGameObject = Make(name + "Sparks", point.transform);
        side.particleGameObject.SetActive(false);
        return side;
    }
}
