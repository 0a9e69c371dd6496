/*
 * Checks rules kept by shared game state and helpers. These are the lives countdown and its
 * reward, the TimeUtil tweens and shared timer, checkpoint glows that must survive a restart, and
 * floating dominos that meet in a gravity field. LevelCounter values are set directly and read
 * back, sometimes after SaveLoad.Load to show they were persisted.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests
{
    [Fact]
    public void LivesCounterStartsWhenLivesRunOutAndGivesTwentyWhenItIsDue()
    {
        Host.Fresh();
        Host.StartLevel();
        // The store opened here is used later to trade for lives.
        GameController.inst.ShowStore();
        Engine.Step();
        // Going from 1 life to 0 counts one lost life and starts the countdown.
        LevelCounter.SetLives(1);
        LevelCounter.AddLives(-1);
        Assert.Equal(1, LevelCounter.livesLost);
        // The countdown start is moved 1000 s back, and a further loss below zero must leave it
        // there and reach -1 lives.
        long started = LevelCounter.livesCounter - 1000;
        LevelCounter.SetLivesCounter(started);
        LevelCounter.AddLives(-1);
        Assert.Equal(started, LevelCounter.livesCounter);
        Assert.Equal(-1, LevelCounter.lives);

        // Lives traded in the store end the countdown; the next outage waits the full time.
        LevelCounter.SetDominos(100);
        // The first store item is traded for lives: -1 plus 10 gives 9, and the countdown is
        // cleared to 0.
        Host.Buttons("StoreItem(Clone)").First().Press();
        Host.Press("Trade");
        Assert.Equal(9, LevelCounter.lives);
        Assert.Equal(0, LevelCounter.livesCounter);
        // Losing all 9 lives starts a new countdown from now, so at most 2 s have passed.
        LevelCounter.AddLives(-9);
        Assert.InRange(LevelCounter.SecondsPassedSinceLiveCounterLaunch(), 0, 2);
        started = LevelCounter.livesCounter;

        // Moving the start back by the full wait makes this query grant 20 lives and clear the
        // counter. A load then shows both were saved.
        LevelCounter.SetLivesCounter(started - LevelCounter.secondsToNewLives);
        LevelCounter.SecondsPassedSinceLiveCounterLaunch();
        Assert.Equal(20, LevelCounter.lives);
        Assert.Equal(0, LevelCounter.livesCounter);
        SaveLoad.Load();
        Assert.Equal(20, LevelCounter.lives);
    }

    /// <summary>
    /// An empty MonoBehaviour, used only to run coroutines.
    /// </summary>
    class Runner : MonoBehaviour { }

    [Fact]
    public void TweensEndOnTheirExactValueAndTheSharedTimerCountsFromItsRestart()
    {
        Host.Fresh();
        Runner runner = Scenes.Obj("Runner").AddComponent<Runner>();
        List<float> values = new List<float>();
        // Tweens from 3.75 to 0.01 over 0.12 s. Even with timeScale then set to 0, it finishes
        // within 0.2 s.
        runner.StartCoroutine(TimeUtil.ChangeFloatOverTime(3.75f, 0.01f, 0.12f, x => values.Add(x)));
        Time.timeScale = 0f;
        float instant = -1f;
        // A zero duration sets the end value at once, before any frame runs.
        runner.StartCoroutine(TimeUtil.ChangeFloatOverTime(1f, 0.5f, 0f, x => instant = x));
        Assert.Equal(0.5f, instant);
        Engine.Run(0.2f);
        Assert.Equal(3.75f, values.First());
        Assert.Equal(0.01f, values.Last());
        // Each value is below the one before it, and the first and last values are exactly the two
        // ends.
        Assert.True(values.Zip(values.Skip(1), (a, b) => b < a).All(x => x));

        float scaled = -1f;
        // With the last argument false the tween follows scaled time, so at timeScale 0 it stays
        // at its start value 0.
        runner.StartCoroutine(TimeUtil.ChangeFloatOverTime(0f, 1f, 0.1f, x => scaled = x, 0, false));
        Engine.Run(0.2f);
        Assert.Equal(0f, scaled);

        // Passing true restarts the shared timer and returns false. After 0.4 s it is still short
        // of 0.5 s, and after 0.52 s it is due, all while timeScale is 0.
        Assert.False(TimeUtil.CheckTimer(0.5f, true));
        Engine.Run(0.4f);
        Assert.False(TimeUtil.CheckTimer(0.5f));
        Engine.Run(0.12f);
        Assert.True(TimeUtil.CheckTimer(0.5f));
        // 65 s reads 1:05, or 01:05 with the minutes padded.
        Assert.Equal("1:05", TimeUtil.SecondsToMinutesAndSeconds(65));
        Assert.Equal("01:05", TimeUtil.SecondsToMinutesAndSeconds(65, true));
    }

    [Fact]
    public void ReachedCheckpointPieceGlowsAfterARestartAndItsPushEndsTheOtherGlows()
    {
        Host.Fresh();
        Levels.Start(() =>
        {
            Scenes.DominoRow(DominoType.Pushable, new Vector3(0f, 0.5f, 0f), 1, 0f, Scenes.Effect("PushableGlow"));
            Levels.Domino<DominoData_Pushable>("Checkpoint", new Vector3(0f, 0.5f, 6f), DominoType.Pushable).pushableCondition = DominoData_Pushable.PushableCondition.Checkpoint;
        }, 2, true);
        DominoData_Pushable checkpointPiece = GameObject.Find("Checkpoint").GetComponent<DominoData_Pushable>();
        Assert.False(Levels.Glow(checkpointPiece, "CheckpointGlow").activeSelf);
        Levels.Topple(checkpointPiece);
        Engine.Step();
        Assert.Equal(new Vector3(0f, 0.5f, 6f), GameController.inst.currentCheckpoint);
        // Two checkpoints are now reached: the start and the toppled piece.
        Assert.Equal(2, GameController.inst.checkpointsReached.Count);

        // GameOver with these flags restarts the level. The pieces are looked up again afterwards
        // because the scene objects are new.
        GameController.inst.GameOver(false, false, true);
        Engine.Run(0.1f);
        checkpointPiece = GameObject.Find("Checkpoint").GetComponent<DominoData_Pushable>();
        Assert.True(Levels.Glow(checkpointPiece, "CheckpointGlow").activeSelf);
        GameObject startGlow = Levels.Glow(GameObject.Find("Pushable_0").GetComponent<DominoData_Pushable>(), "PushableGlow");
        Assert.True(startGlow.activeSelf);
        // Tapping the checkpoint piece turns off both its own glow and the start piece's glow.
        Host.Tap(checkpointPiece.gameObject);
        Assert.False(startGlow.activeSelf);
        Assert.False(Levels.Glow(checkpointPiece, "CheckpointGlow").activeSelf);
        Host.NoErrors();
    }

    [Fact]
    public void FloatersMeetingMidAirKeepTheOneNearerItsDirectionAndAFallenMarkerDropsThem()
    {
        Host.Fresh();
        DominoData_GravityField near = null, far = null;
        Levels.Start(() =>
        {
            GameObject box = Levels.Marker("FlotationBox", new Vector3(0f, 2f, 5f), typeof(BoxCollider), typeof(FloatationBox));
            box.GetComponent<BoxCollider>().isTrigger = true;
            box.GetComponent<BoxCollider>().size = new Vector3(40f, 10f, 40f);
            Scenes.Obj("Sparks").AddComponent<Sparks>();
            DominoData marker = Levels.Domino<DominoData>("Marker", new Vector3(10f, 0.5f, 5f), DominoType.Standard, false);
            marker.gameObject.AddComponent<RemoveGravityFloaters>();
            // Near sits at x = 1 and Far at x = -1, and both use the marker at x = 10 as their
            // collision direction.
            near = Levels.Domino<DominoData_GravityField>("Near", new Vector3(1f, 0.5f, 5f), DominoType.Floater, false);
            far = Levels.Domino<DominoData_GravityField>("Far", new Vector3(-1f, 0.5f, 5f), DominoType.Floater, false);
            near.collisionDirection = far.collisionDirection = marker.gameObject;
            near.availableSparks = new List<GameObject>();
            far.availableSparks = new List<GameObject>();
        });
        Levels.Topple(near);
        Levels.Topple(far);
        Engine.Step();
        Assert.Equal(DominoState.Floating, near.dominoState);
        // Far is moved onto Near. Far falls, while Near, the one closer to the marker, keeps
        // floating and becomes the action domino.
        far.transform.position = near.transform.position;
        Engine.Step();
        Assert.Equal(DominoState.Fallen, far.dominoState);
        Assert.Equal(DominoState.Floating, near.dominoState);
        Assert.Same(near.gameObject, GameController.inst.actionDomino);

        // Toppling the marker, which carries RemoveGravityFloaters, drops the floater that is
        // left.
        Levels.Topple(GameObject.Find("Marker").transform);
        Engine.Run(0.1f);
        Assert.Equal(DominoState.Fallen, near.dominoState);
        Host.NoErrors();
    }
}
