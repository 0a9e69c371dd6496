/*
 * Plays each domino type through a small level. Tests start with Host.Fresh, build pieces in the
 * Levels.Start callback, topple or tap them, and advance time with Engine.Step or Engine.Run. They
 * then check the domino, its Rigidbody and GameController.inst, ending with Host.NoErrors. Helpers
 * build a crater with two shoot directions and a flower with two 1-second phases.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DominoTests
{
    /// <summary>
    /// Shorthand for the controller that holds checkpoints, the action domino and standing stones.
    /// </summary>
    static GameController Controller { get { return GameController.inst; } }

    [Fact]
    public void TapOnTheGlowingStartDominoPushesItAndRecordsItsCheckpoint()
    {
        Host.Fresh();
        int checkpoints = 0;
        // Counts checkpoint events raised while the level starts; the start domino's position
        // should become the one recorded checkpoint.
        LevelCounter.OnNewCheckpoint += () => checkpoints++;
        Levels.Start(() => Scenes.DominoRow(DominoType.Pushable, new Vector3(0f, 0.5f, 0f), 1, 0f, Scenes.Effect("PushableGlow")));
        DominoData_Pushable start = Object.FindObjectOfType<DominoData_Pushable>();
        GameObject glow = Levels.Glow(start, "PushableGlow");
        Assert.Equal(new Vector3(0f, 0.5f, 0f), Controller.currentCheckpoint);
        Assert.Single(Controller.checkpointsReached);
        Assert.Equal(1, checkpoints);
        Assert.True(glow.activeSelf);
        // OnDominoPush is private and static, so it is read by reflection, and its invocation list
        // must hold exactly one handler.
        System.Reflection.FieldInfo pushEvent = typeof(LevelCounter).GetField("OnDominoPush", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
        Assert.Single(((System.Delegate)pushEvent.GetValue(null)).GetInvocationList());

        // A tap turns the glow off, and one step later the domino moves faster than 4 along -z.
        Host.Tap(start.gameObject);
        Engine.Step();
        Assert.False(glow.activeSelf);
        Assert.True(start.GetComponent<Rigidbody>().velocity.z < -4f);
        Host.NoErrors();
    }

    [Fact]
    public void TiltedStandingDominoBecomesFallenActionDomino()
    {
        Host.Fresh();
        Text standing = null;
        Levels.Start(() =>
        {
            // A row of three standard dominoes, plus a CountScore text that should show how many
            // still stand.
            Scenes.DominoRow(DominoType.Standard, new Vector3(0f, 0.5f, 0f), 3, 1.5f);
            standing = Scenes.Obj("Standing", null, typeof(Text), typeof(CountScore)).GetComponent<Text>();
        });
        Engine.Step();
        Assert.Equal("3", standing.text);
        DominoData domino = Object.FindObjectsOfType<DominoData>().First(d => d.name == "Standard_1");
        // With activateOnTopple false, the follow camera stays off when this domino falls, which
        // the CameraFollow check below relies on.
        domino.gameObject.AddComponent<ActivateFollowCam>().activateOnTopple = false;
        Levels.Topple(domino);
        Engine.Step();

        // One step after the topple the domino counts as fallen, becomes the action domino, leaves
        // the standing list, drops the count to 2 and spawns a hit effect.
        Assert.Equal(DominoState.Fallen, domino.dominoState);
        Assert.Same(domino.gameObject, Controller.actionDomino);
        Assert.DoesNotContain(domino.gameObject, Controller.standingStones);
        Assert.Equal("2", standing.text);
        Assert.False(Camera.main.GetComponent<CameraFollow>().enabled);
        Assert.NotNull(GameObject.Find("HitEffect(Clone)"));
        // After 1.1 s its colour turns to the inactive colour while its neighbour stays white,
        // since each renderer recoloured gets its own material.
        Engine.Run(1.1f);
        Assert.Equal(Controller.dominoColorInactive, domino.GetComponent<Renderer>().material.color);
        Assert.Equal(Color.white, Object.FindObjectsOfType<DominoData>().First(d => d.name == "Standard_0").GetComponent<Renderer>().material.color);
        Host.NoErrors();
    }

    /// <summary>
    /// Builds a crater that starts active with its first switch at 100 s. It points at marker A, 6
    /// units along +z, and marker B, 6 units along +x, and spawns the Indicator effect.
    /// </summary>
    static CraterData Crater(string name, Vector3 position, bool multipleUse)
    {
        GameObject go = Levels.Marker(name, position, typeof(ParticleSystem));
        CraterData crater = go.AddComponent<CraterData>();
        crater.initialState = true;
        crater.firstSwitchTime = 100f;
        crater.multipleUseAllowed = multipleUse;
        crater.shootDirection = Levels.Marker(name + "_A", position + new Vector3(0f, 0f, 6f));
        crater.shootDirectionB = Levels.Marker(name + "_B", position + new Vector3(6f, 0f, 0f));
        crater.directionIndicatorPFB = Scenes.Effect("Indicator");
        return crater;
    }

    [Fact]
    public void CraterDominoFloatsToTheCraterAndATapLaunchesItTheCurrentWay()
    {
        Host.Fresh();
        DominoData_Crater domino = null, later = null;
        CraterData crater = null;
        Levels.Start(() =>
        {
            crater = Crater("Crater_01", new Vector3(0f, 0f, 4f), false);
            domino = Levels.Domino<DominoData_Crater>("CraterDomino", new Vector3(0f, 0.5f, 1f), DominoType.Crater);
            later = Levels.Domino<DominoData_Crater>("LaterCraterDomino", new Vector3(-20f, 0.5f, 1f), DominoType.Crater);
        });
        // The crater domino sits 3 units short of the crater; once toppled it floats with gravity
        // off and gains a Big_Collider child.
        Levels.Topple(domino);
        Engine.Step();
        Assert.Equal(DominoState.Floating, domino.dominoState);
        Assert.False(domino.GetComponent<Rigidbody>().useGravity);
        Assert.NotNull(domino.transform.Find("Big_Collider"));
        Engine.Run(1f);
        // Ground-plane offset from the crater at (0, 0, 4), taken as x and z - 4, which must be
        // under 2.5 after 1 s.
        Vector2 toCrater = new Vector2(domino.transform.position.x, domino.transform.position.z - 4f);
        Assert.True(toCrater.magnitude < 2.5f, "still " + toCrater.magnitude + " from the crater");

        // Exactly one direction indicator exists while the domino waits over the crater.
        GameObject[] indicators = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Indicator(Clone)").Select(t => t.gameObject).ToArray();
        Assert.Single(indicators);
        Engine.Run(2f);
        // About 3 s after the topple the crater points at marker B, at (6, 0, 4).
        Assert.Equal(crater.shootDirectionB.transform.position, crater.currentShootDirection);

        // A tap launches the domino toward B, so its x velocity goes above 1, and the single-use
        // crater dies and deactivates.
        Host.Tap(domino.gameObject);
        Engine.Step();
        Assert.Equal(DominoState.Fallen, domino.dominoState);
        Assert.True(domino.GetComponent<Rigidbody>().velocity.x > 1f);
        Assert.False(crater.isAlive);
        Assert.False(crater.gameObject.activeSelf);
        // With no live crater left, a toppled crater domino just falls.
        Levels.Topple(later);
        Engine.Step();
        Assert.Equal(DominoState.Fallen, later.dominoState);
        Assert.False(Levels.Glow(later, "LaterCraterDominoGlow").activeSelf);
        Host.NoErrors();
    }

    [Fact]
    public void CraterTurningInactiveDropsTheDominoWithTheHint()
    {
        Host.Fresh();
        DominoData_Crater domino = null;
        CraterData crater = null;
        Levels.Start(() =>
        {
            // A reusable crater that switches at 1 s, with a domino carrying a Crater1 hint.
            crater = Crater("Crater_01", new Vector3(0f, 0f, 4f), true);
            crater.firstSwitchTime = 1f;
            domino = Levels.Domino<DominoData_Crater>("CraterDomino", new Vector3(0f, 0.5f, 1f), DominoType.Crater);
            domino.gameObject.AddComponent<Hint>().hintType = HintType.Crater1;
        });
        Levels.Topple(domino);
        Engine.Run(0.5f);
        Assert.Equal(DominoState.Floating, domino.dominoState);
        // By 2 s the crater has switched off, the floating domino has dropped to Fallen and its
        // Hint component is gone.
        Engine.Run(1.5f);
        Assert.False(crater.visualState);
        Assert.Equal(DominoState.Fallen, domino.dominoState);
        Assert.Null(domino.GetComponent<Hint>());
        Host.NoErrors();
    }

    [Fact]
    public void TeleportCraterShrinksMovesGrowsAndLaunches()
    {
        Host.Fresh();
        DominoData_Crater domino = null;
        Levels.Start(() =>
        {
            // The crater sends the domino through a teleport target 10 units along +x.
            CraterData crater = Crater("Crater_01", new Vector3(0f, 0f, 4f), true);
            crater.teleportPositionObject = Levels.Marker("TeleportTarget", new Vector3(10f, 0f, 4f));
            domino = Levels.Domino<DominoData_Crater>("CraterDomino", new Vector3(0f, 0.5f, 3f), DominoType.Crater);
        });
        Levels.Topple(domino);
        Engine.Run(0.5f);
        // The tap comes 0.5 s after the topple. By 0.06 s the domino has shrunk below scale 3, by
        // 0.2 s it sits at x 10 to one decimal, and by 0.5 s it is back at scale 3.75, fallen and
        // moving faster than 5 along -x.
        Host.Tap(domino.gameObject);
        Engine.Run(0.06f);
        Assert.True(domino.transform.localScale.x < 3f);
        Engine.Run(0.14f);
        Assert.Equal(10f, domino.transform.position.x, 1);
        Engine.Run(0.3f);
        Assert.Equal(3.75f, domino.transform.localScale.x);
        Assert.Equal(DominoState.Fallen, domino.dominoState);
        Assert.True(domino.GetComponent<Rigidbody>().velocity.x < -5f);
        Host.NoErrors();
    }

    [Fact]
    public void GravityDominoFloatsLightsItsSparkAndATapShootsItThere()
    {
        Host.Fresh();
        DominoData_GravityField domino = null;
        GameObject spark = null, behind = null;
        Levels.Start(() =>
        {
            // A trigger box 40 by 10 by 40 centred at (0, 2, 5) spans x -20 to 20, y -3 to 7 and z
            // -15 to 25. The domino at (0, 0.5, 5) therefore starts inside it, which the count of
            // 1 checked after start relies on.
            GameObject box = Levels.Marker("FlotationBox", new Vector3(0f, 2f, 5f), typeof(BoxCollider), typeof(FloatationBox));
            box.GetComponent<BoxCollider>().isTrigger = true;
            box.GetComponent<BoxCollider>().size = new Vector3(40f, 10f, 40f);
            GameObject sparks = Scenes.Obj("Sparks");
            Sparks script = sparks.AddComponent<Sparks>();
            script.sparksEffect = Scenes.Effect("SparksEffect");
            script.laserBeam = Engine.MakePrefab(Scenes.Obj("Laser", null, typeof(LineRenderer)));
            // Two sparks: one 4 units along +x from the domino, and one 3 units along -x behind
            // it.
            spark = Scenes.Obj("sparks_1", sparks.transform, typeof(ParticleSystem));
            spark.transform.position = new Vector3(4f, 1.5f, 5f);
            behind = Scenes.Obj("sparks_2", sparks.transform, typeof(ParticleSystem));
            behind.transform.position = new Vector3(-3f, 1.5f, 5f);
            domino = Levels.Domino<DominoData_GravityField>("GravityDomino", new Vector3(0f, 0.5f, 5f), DominoType.Floater, false);
            domino.availableSparks = new System.Collections.Generic.List<GameObject> { spark, behind };
        });
        Assert.Equal(1, domino.insideNFlotationBoxes);
        // The spark's collider stays off until the floating domino is ready to shoot.
        Assert.False(spark.GetComponent<Collider>().enabled);
        Levels.Topple(domino);
        // Steps until the ready-to-shoot substate, capped at 300 steps so that a missing
        // transition fails the assertion instead of hanging.
        for (int i = 0; i < 300 && domino.dominoSubState != DominoSubState.Floating_ReadyToShoot; i++) Engine.Step();
        Assert.Equal(DominoSubState.Floating_ReadyToShoot, domino.dominoSubState);
        Engine.Run(0.1f);
        Assert.True(spark.GetComponent<Collider>().enabled);
        LineRenderer laser = Object.FindObjectOfType<Sparks>().lasers[0];
        Assert.True(laser.enabled);
        // From the domino at height 1.5 to 1.5 units past the spark.
        Assert.Equal(new Vector3(domino.transform.position.x, 1.5f, domino.transform.position.z), laser.points[0]);
        Assert.True((laser.points[1] - new Vector3(5.5f, 1.5f, 5f)).magnitude < 0.05f, "laser ends at " + laser.points[1]);

        // Tapping the lit spark uses it up, sends the domino toward +x and makes it the action
        // domino.
        Host.Tap(spark);
        Engine.Step();
        Assert.False(spark.activeSelf);
        Assert.True(domino.GetComponent<Rigidbody>().velocity.x > 1f);
        Assert.Same(domino.gameObject, GameController.inst.actionDomino);
        Engine.Run(1f);
        // Left behind, out of range: the other spark goes dark; taps on it or the used one do nothing.
        Assert.False(behind.GetComponent<Collider>().enabled);
        Assert.False(Object.FindObjectOfType<Sparks>().lasers[1].enabled);
        Host.Tap(spark);
        Host.Tap(behind);
        Assert.True(domino.GetComponent<Rigidbody>().velocity.x > 1f);
        // 4.1 s later the domino has reached Fallen.
        Engine.Run(4.1f);
        Assert.Equal(DominoState.Fallen, domino.dominoState);
        Host.NoErrors();
    }

    /// <summary>
    /// Builds a flower playing idle1 with two 1 s phases and a shoot target 5 units along +z.
    /// </summary>
    static FlowerSequencer Flower(Vector3 position)
    {
        GameObject go = Levels.Marker("Flower", position, typeof(Animation));
        go.GetComponent<Animation>().Play("idle1");
        FlowerSequencer flower = go.AddComponent<FlowerSequencer>();
        flower.durations.Add(1f);
        flower.durations.Add(1f);
        flower.shootDirection = Levels.Marker("FlowerTarget", position + new Vector3(0f, 0f, 5f));
        return flower;
    }

    [Fact]
    public void TapWhileTheFlowerAttacksKillsTheDominoAndCostsALife()
    {
        Host.Fresh();
        DominoData_Flower domino = null;
        FlowerSequencer flower = null;
        Levels.Start(() =>
        {
            flower = Flower(new Vector3(0f, 0f, 6f));
            domino = Levels.Domino<DominoData_Flower>("FlowerDomino", new Vector3(0f, 0.5f, 3f), DominoType.Floater);
            domino.nextInLine = Levels.Domino<DominoData>("Next", new Vector3(0f, 0.5f, 9f), DominoType.Standard, false).gameObject;
        });
        Levels.Topple(domino);
        Engine.Step();
        Assert.Equal(DominoState.Floating, domino.dominoState);
        // 1.1 s on, the first 1 s phase is over and the flower is attacking, with attack as the
        // last clip played.
        Engine.Run(1.1f);
        Assert.True(flower.isAttacking);
        Assert.True(flower.GetComponent<Animation>().IsPlaying("attack"));

        // A tap during the attack deactivates the domino and takes the lives from 40 to 39, with
        // gameOver set.
        Host.Tap(domino.gameObject);
        Engine.Run(0.2f);
        Assert.False(domino.gameObject.activeSelf);
        Assert.Equal(39, LevelCounter.lives);
        Assert.True(LevelCounter.gameOver);
        Host.NoErrors();
    }

    [Fact]
    public void TapWhileTheFlowerIdlesShootsTheDominoAtItsTarget()
    {
        Host.Fresh();
        DominoData_Flower domino = null;
        Levels.Start(() =>
        {
            Flower(new Vector3(0f, 0f, 6f));
            domino = Levels.Domino<DominoData_Flower>("FlowerDomino", new Vector3(0f, 0.5f, 3f), DominoType.Floater);
            domino.nextInLine = Levels.Domino<DominoData>("Next", new Vector3(0f, 0.5f, 9f), DominoType.Standard, false).gameObject;
        });
        Levels.Topple(domino);
        Engine.Run(0.3f);
        // At 0.3 s the flower is still in its first phase, so a tap shoots the domino toward its
        // target along +z and costs no life.
        Host.Tap(domino.gameObject);
        Engine.Run(0.1f);
        Assert.True(domino.gameObject.activeSelf);
        Assert.Equal(DominoState.Fallen, domino.dominoState);
        Assert.True(domino.GetComponent<Rigidbody>().velocity.z > 5f);
        Assert.Equal(40, LevelCounter.lives);
        Host.NoErrors();
    }

    [Fact]
    public void TapShootsTheShootableTowardItsTargetThenItFalls()
    {
        Host.Fresh();
        DominoData_Shootable domino = null;
        Levels.Start(() =>
        {
            // The target at (-8, 0, 3) lies straight along -x from the domino at (0, 0.5, 3).
            domino = Levels.Domino<DominoData_Shootable>("Shootable", new Vector3(0f, 0.5f, 3f), DominoType.Floater);
            domino.shootForce = 800f;
            domino.shootDirectionObject = Levels.Marker("ShootTarget", new Vector3(-8f, 0f, 3f));
            domino.nextInLine = Levels.Domino<DominoData>("Next", new Vector3(0f, 0.5f, 9f), DominoType.Standard, false).gameObject;
        });
        Levels.Topple(domino);
        Engine.Run(0.3f);
        Assert.Equal(DominoState.Floating, domino.dominoState);
        // The domino still floats 0.06 s after the tap and is fallen by 0.16 s, moving faster than
        // 5 along -x with gravity back on.
        Host.Tap(domino.gameObject);
        Engine.Run(0.06f);
        Assert.Equal(DominoState.Floating, domino.dominoState);
        Engine.Run(0.1f);
        Assert.Equal(DominoState.Fallen, domino.dominoState);
        Assert.True(domino.GetComponent<Rigidbody>().velocity.x < -5f);
        Assert.True(domino.GetComponent<Rigidbody>().useGravity);
        Host.NoErrors();
    }
}
