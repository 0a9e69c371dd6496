/*
 * Drives whole-level scenarios through the test host. Each test starts with Host.Fresh, builds a
 * scene in the callback given to Levels.Start, advances simulated time with Engine.Run or
 * Engine.Step, checks camera, tutorial and UI state, and ends with Host.NoErrors. The tests cover
 * the tutorial camera flight and its ready prompt, tutorial hands tied to dominoes and sparks, and
 * camera panning and following.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CameraTests
{
    [Fact]
    public void TutorialFlightFliesThePathThenAsksWhetherToPlay()
    {
        Host.Fresh();
        GameObject tutorial = null, ui = null, arrow = null;
        FlyingText flying = null;
        // The setup lays a three-point camera path, flying text placed at x 500, an arrow due to
        // light at 2 s, and a 6 s flight on the main camera.
        Levels.Start(() =>
        {
            GameObject path = Scenes.Obj("CameraPath");
            foreach (Vector3 p in new[] { new Vector3(0f, 10f, 10f), new Vector3(0f, 10f, 30f), new Vector3(20f, 10f, 30f) })
                Scenes.Obj("Point", path.transform).transform.position = p;
            tutorial = Scenes.Obj("TutorialCanvas", null, typeof(Canvas));
            GameObject arrows = Scenes.Obj("Pfeile");
            arrow = Scenes.Obj("Arrow", arrows.transform, typeof(MeshRenderer));
            arrow.AddComponent<TutorialArrows>().activationTime = 2f;
            GameObject text = Scenes.Obj("FlyingText", tutorial.transform, typeof(Text));
            ((RectTransform)text.transform).anchoredPosition3D = new Vector3(500f, 40f, 0f);
            flying = text.AddComponent<FlyingText>();
            flying.flyInTime = 1f;
            flying.flyOutTime = 3f;
            ui = Scenes.Obj("UICanvas", null, typeof(Canvas));
            CameraAnimation flight = GameObject.FindWithTag("MainCamera").AddComponent<CameraAnimation>();
            flight.duration = 6f;
            flight.pfeile = arrows;
            flight.canvasCameraTutorial = tutorial;
            flight.canvasUI = ui;
        }, 2, true);
        Transform camera = Camera.main.transform;
        Vector3 start = camera.position;
        // The game starts paused, yet the checks below expect the camera and text to move, so the
        // flight must run while Time.timeScale is 0.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(tutorial.activeSelf);
        Assert.False(ui.activeSelf);

        // At 1.5 s the text, with a 1 s fly-in, has reached x 0, and the 2 s arrow is still
        // hidden.
        Engine.Run(1.5f);
        Assert.True(camera.position.z > start.z + 5f);
        Assert.Equal(0f, ((RectTransform)flying.transform).anchoredPosition3D.x);
        Assert.False(arrow.GetComponent<Renderer>().enabled);
        Engine.Run(1.3f);
        Assert.True(arrow.GetComponent<Renderer>().enabled);
        Assert.Equal(Color.green, arrow.GetComponent<Renderer>().material.color);
        Vector3 before = camera.position;
        // At 3.8 s the text has flown out to -500, the mirror of its 500 start.
        Engine.Run(1f);
        Assert.True((camera.position - before).magnitude > 3f);
        Assert.Equal(-500f, ((RectTransform)flying.transform).anchoredPosition3D.x);

        // At 5.6 s the camera is back at the first path point, the tutorial canvas is off, and the
        // first notice asks whether the player is ready.
        Engine.Run(1.8f);
        Assert.Equal(new Vector3(0f, 10f, 10f), camera.position);
        Assert.False(tutorial.activeSelf);
        Assert.Equal("Are you ready?", Host.NoticeText(Host.Notices()[0]));
        // No brings the tutorial back with the game still paused; after FinishFlight and a step,
        // Yes unpauses the game and marks the tutorial shown.
        Host.Press("No");
        Engine.Step();
        Assert.True(tutorial.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        camera.GetComponent<CameraAnimation>().FinishFlight();
        Engine.Step();
        Host.Press("Yes");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(GameController.inst.tutorialShown);
        Host.NoErrors();
    }

    /// <summary>
    /// Puts a hand image that follows the piece into the scene and a ControlTutorialHand on the
    /// piece, set with its activation type, its delay and the optional piece whose fall hides it.
    /// </summary>
    static Image Hand(GameObject piece, ControlTutorialHand.ActivationType activation, float delay, GameObject fallingPiece = null)
    {
        Image hand = Scenes.Obj(piece.name + "Hand", null, typeof(Image)).GetComponent<Image>();
        hand.gameObject.AddComponent<TutorialHand>().parentToFollow = piece;
        ControlTutorialHand control = piece.AddComponent<ControlTutorialHand>();
        control.tutorialHandGO = hand.gameObject;
        control.activationType = activation;
        control.activationDelay = delay;
        control.deactivationObject = fallingPiece;
        return hand;
    }

    [Fact]
    public void TutorialHandShowsWhileItsDominoStandsOrItsSparksLightAndHidesWhenItFalls()
    {
        Host.Fresh();
        DominoData domino = null, early = null;
        Image hand = null, earlyHand = null, sparksHand = null;
        Levels.Start(() =>
        {
            domino = Levels.Domino<DominoData>("HandDomino", new Vector3(0f, 0.5f, 3f), DominoType.Standard, false);
            hand = Hand(domino.gameObject, ControlTutorialHand.ActivationType.Standing, 0.5f);
            early = Levels.Domino<DominoData>("EarlyDomino", new Vector3(3f, 0.5f, 3f), DominoType.Standard, false);
            earlyHand = Hand(early.gameObject, ControlTutorialHand.ActivationType.Standing, 1f);
            GameObject spark = Levels.Marker("HandSpark", new Vector3(-3f, 1.5f, 3f), typeof(SphereCollider));
            sparksHand = Hand(spark, ControlTutorialHand.ActivationType.Sparks, 0.5f, domino.gameObject);
        });
        Assert.False(hand.enabled);
        // 0.6 s passes the 0.5 s delay, so the hand shows near unit scale.
        Engine.Run(0.6f);
        Assert.True(hand.enabled);
        float scale = hand.transform.localScale.x;
        Assert.InRange(scale, 0.8f, 1.2f);
        Assert.Equal(new Vector3(0.2f, 1.5f, 1.1f), ((RectTransform)hand.transform).anchoredPosition3D);
        // A piece that falls while its delay runs keeps its hand hidden; a lit spark shows its hand.
        Levels.Topple(early);
        Engine.Run(1f);
        Assert.False(earlyHand.enabled);
        Assert.True(sparksHand.enabled);
        // Toppling the domino hides its own hand and the spark hand that names it as deactivation
        // object.
        Levels.Topple(domino);
        Engine.Run(0.1f);
        Assert.False(hand.enabled);
        Assert.False(sparksHand.enabled);
        Host.NoErrors();
    }

    [Fact]
    public void CameraStartsOverTheCheckpointPansByDragAndFollowsTheActionDomino()
    {
        Host.Fresh();
        Levels.Start(() =>
        {
            Scenes.DominoRow(DominoType.Pushable, new Vector3(2f, 0.5f, 3f), 1, 0f, Scenes.Effect("PushableGlow"));
            Scenes.DominoRow(DominoType.Standard, new Vector3(2f, 0.5f, 5f), 2, 1.5f);
        });
        Transform camera = Camera.main.transform;
        // The camera opens 9.5 above and 10 further along z than the start domino at (2, 0.5, 3).
        Assert.Equal(new Vector3(2f, 10f, 13f), camera.position);

        // Holding the press while the pointer moves 100 pixels up for 0.5 s should pan the camera
        // along +z only, keeping x and y to two decimals.
        Engine.SetMouse(new Vector3(640f, 360f, 0f), true);
        Engine.Step();
        Engine.SetMouse(new Vector3(640f, 460f, 0f), true);
        Engine.Run(0.5f);
        Engine.SetMouse(new Vector3(640f, 460f, 0f), false);
        Engine.Step();
        Assert.True(camera.position.z > 13.5f);
        Assert.Equal(2f, camera.position.x, 2);
        Assert.Equal(10f, camera.position.y, 2);

        GameObject stone = GameObject.Find("Standard_1");
        Levels.Topple(stone.transform);
        Engine.Step();
        // Moved to x 12 after toppling, the domino draws the following camera past x 3; a tap
        // elsewhere on screen then stops following.
        stone.transform.position = new Vector3(12f, 0.5f, 6.5f);
        Engine.Run(0.5f);
        CameraFollow follow = camera.GetComponent<CameraFollow>();
        Assert.True(follow.doFollow);
        Assert.True(camera.position.x > 3f);
        Engine.Tap(new Vector3(100f, 100f, 0f));
        Assert.False(follow.doFollow);
        Host.NoErrors();
    }
}
