/*
 * Drives level scenes through Host and Engine and checks what the player sees and what gets saved.
 * It covers the level start screen, the boss video, losing a life on a broken line, running out of
 * time, having no lives, winning at the portal, the pause dialog and its store, and hint and
 * trigger notices. Each test begins with Host.Fresh and then sets state such as saved level data
 * or lives before the level starts, so the screens read that state. Buttons are pressed by name
 * through Host.Press. Most effects are asserted only after an Engine.Step or Engine.Run, because
 * they land on a later frame.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Reads the text of the UI Text component that Host.Find returns for the given name.
    /// </summary>
    static string Text(string name) { return Host.Find<Text>(name).text; }

    /// <summary>
    /// Orders every DominoData in the scene by z. Index 0 is then the piece with the lowest z, and
    /// later indices follow along +z, which the tests treat as line order.
    /// </summary>
    static GameObject[] Row()
    {
        return Object.FindObjectsOfType<DominoData>().OrderBy(d => d.transform.position.z).Select(d => d.gameObject).ToArray();
    }

    [Fact]
    public void LevelStartShowsTheLevelAndItsStartButtonGathersIt()
    {
        Host.Fresh();
        // Level data is written and saved before the level starts so the start screen reads it. A
        // best score of 5000 should show as "5 000", and a best time of 75 s as 01:15.
        LevelCounter.levelsData[1].bestScore = 5000;
        LevelCounter.levelsData[1].bestTime = 75;
        LevelCounter.levelsData[1].dominosWon = 10;
        LevelCounter.levelsData[1].trophy = TrophyType.Bronze;
        SaveLoad.Save();
        // With pressStart false the start canvas stays open, so no stones are placed yet and the
        // clock must not run.
        Host.StartLevel(pressStart: false);

        Assert.Equal("First Steps", Text("LevelName"));
        Assert.Equal("Level 1", Text("LevelNumber"));
        Assert.Equal("Reach the portal within <b>00:40</b>\nTopple all dominos\nDo not use a 30s time bonus", Text("TrophyGold"));
        Assert.StartsWith("Reward: <b><color=yellow>10 dominos", Text("RewardSilver"));
        Assert.Contains("Best Score: <color=cyan>5 000", Text("LevelData"));
        Assert.Contains("Best Time: <color=cyan>01:15", Text("LevelData"));
        Assert.True(GameObject.Find("BronzeIcon").activeSelf);
        Assert.Empty(GameController.inst.standingStones);
        // Two seconds with the start canvas open must leave timeLeft at its full 90.
        Engine.Run(2f);
        Assert.Equal(90f, GameController.inst.timeLeft);

        // Start should remove the canvas by the next frame, place 5 stones, keep the dragon count
        // at 0 and run time at full speed.
        Host.Press("Start");
        Engine.Step();
        Assert.Equal(5, GameController.inst.standingStones.Count);
        Assert.Null(GameObject.Find("LevelStartCanvas"));
        Assert.Equal(0, GameController.inst.dragons);
        Assert.Equal(1f, Time.timeScale);
        Host.NoErrors();
    }

    [Fact]
    public void BossVideoPausesAndHidesTheCanvasesUntilItEnds()
    {
        Host.Fresh();
        LevelCounter.levelsData[1].bestScore = 5000;
        SaveLoad.Save();
        GameObject start = null, ui = null;
        // Both canvases are built inside the scene callback so that BossVideos holds both
        // references before it starts.
        Levels.Start(() =>
        {
            start = Scenes.LevelStartCanvas().gameObject;
            ui = Scenes.Obj("UICanvas", null, typeof(Canvas));
            BossVideos video = Scenes.Obj("BossVideo", null, typeof(MediaPlayerCtrl)).AddComponent<BossVideos>();
            video.canvasLevelStart = start;
            video.canvasUI = ui;
        });
        // While the video plays, time is frozen and both canvases are hidden.
        Assert.Equal(0f, Time.timeScale);
        Assert.False(start.activeSelf);
        Assert.False(ui.activeSelf);
        // By 4.6 s the video has ended, both canvases are back and the video object is gone.
        Engine.Run(4.6f);
        Assert.True(start.activeSelf);
        Assert.True(ui.activeSelf);
        Assert.Null(GameObject.Find("BossVideo"));
        // The start screen texts are checked one frame after the video ends.
        Engine.Step();
        Assert.Contains("Best Score: <color=cyan>5 000", Text("LevelData"));
        Assert.StartsWith("Reward: <b><color=yellow>20 dominos", Text("RewardSilver"));
    }

    [Fact]
    public void BrokenLineCostsALifeAndRestartsFromTheCheckpointWithItsHint()
    {
        Host.Fresh();
        Host.StartLevel();
        GameController controller = GameController.inst;
        GameObject[] row = Row();
        // The hint sits on the third piece in line and is expected to show when the level restarts
        // after the break.
        row[2].AddComponent<Hint>().hintType = HintType.Crater1;
        Engine.Run(2.6f);
        // Toppling row[0] and then row[2] while row[1] still stands breaks the chain, which should
        // cost a life.
        Levels.Topple(row[0].transform);
        Engine.Run(0.5f);
        Levels.Topple(row[2].transform);
        Engine.Run(1.7f);

        // 40 lives drop to 39, and the analytics event names C_1 as the checkpoint reached.
        Assert.Equal(39, LevelCounter.lives);
        Assert.Equal(1, LevelCounter.livesLost);
        Assert.Contains(Analytics.events, e => e.Key == "liveLost_1" && (string)e.Value["checkpointsReached"] == "C_1");
        Assert.NotNull(GameObject.Find("DeathEffect(Clone)"));
        Engine.Run(1.2f);

        // The restart keeps the same GameController instance, stands the 5 stones up again and
        // puts the checkpoint back at (0, 0.5, 0).
        Assert.Same(controller, GameController.inst);
        Assert.Equal(1, LevelCounter.nbOfDownresIncrements);
        Assert.Equal(5, controller.standingStones.Count);
        Assert.Equal(new Vector3(0f, 0.5f, 0f), controller.currentCheckpoint);
        InfoNotice hint = Host.Notices().Single();
        Assert.Equal("Tap when the domino is\n<color=yellow>central above the crater!</color>", Host.NoticeText(hint));
        Host.Press("OK");
        Engine.Step();
        Assert.Empty(Host.Notices());
        Assert.Equal(1f, Time.timeScale);

        // A restart followed by a load still gives 39 lives, so the loss was saved.
        Host.Restart();
        SaveLoad.Load();
        Assert.Equal(39, LevelCounter.lives);
    }

    [Fact]
    public void RunningOutOfTimeOffersRetryWithTheTimeReset()
    {
        Host.Fresh();
        Host.StartLevel();
        // The current time is set past the 90 s limit and timeLeft made negative, so the next
        // frame opens the out-of-time dialog.
        LevelCounter.SetCurrentTime(91f);
        GameController.inst.timeLeft = -0.3f;
        Engine.Step();
        InfoNotice notice = Host.Notices().Single();
        Assert.Equal("You have run out of time.", Host.NoticeText(notice));
        Assert.Equal(DialogType.NoTime, notice.dialogType);
        Assert.Equal(0f, Time.timeScale);
        // OK retries the level: it charges a life, reloads build index 2 with timeLeft back at 90
        // and brings the current time near zero.
        Host.Press("OK");
        Engine.Run(0.1f);
        Assert.Equal(39, LevelCounter.lives);
        Assert.Equal(90f, GameController.inst.timeLeft, 0);
        Assert.True(LevelCounter.currentTime < 1f);
        Assert.Equal(2, Application.loadedLevel);
    }

    [Fact]
    public void RunningOutOfTimeMenuCostsALifeAndExits()
    {
        Host.Fresh();
        Host.StartLevel();
        GameController.inst.timeLeft = -0.3f;
        Engine.Step();
        // Menu also charges a life, but it loads scene 1 and leaves no GameController.
        Host.Press("Menu");
        Engine.Step();
        Assert.Equal(39, LevelCounter.lives);
        Assert.Equal(1, Application.loadedLevel);
        Assert.True(GameController.inst == null);
    }

    [Fact]
    public void NoLivesScreenCountsDownAndClosesWhenTheFreeLivesCome()
    {
        Host.Fresh();
        // Starting a level with zero lives opens the NoLives screen over a paused game.
        LevelCounter.SetLives(0);
        Host.StartLevel();
        Engine.Step();
        Text text = Object.FindObjectOfType<NoLives>().text;
        // The countdown may already have ticked once, so 29:59 is read as 30:00.
        Assert.Equal("You don't have any lives left.\nYou get <color=yellow>20 free lives</color> in <color=yellow>30:00</color>", text.text.Replace("29:59", "30:00"));
        Assert.Equal("Game is paused.", Host.NoticeText(Host.Notices().Single()));

        // Moving the counter's start back by the full wait makes the free lives due. Within 0.1 s,
        // 20 lives are granted and the screen is removed.
        LevelCounter.SetLivesCounter(LevelCounter.livesCounter - LevelCounter.secondsToNewLives);
        Engine.Run(0.1f);
        Assert.Equal(20, LevelCounter.lives);
        Assert.Null(Object.FindObjectOfType<NoLives>());
    }

    [Fact]
    public void NoLivesScreenQuitsToTheMainMenu()
    {
        Host.Fresh();
        LevelCounter.SetLives(0);
        Host.StartLevel();
        Engine.Step();
        // Quit loads scene 1, leaves no GameController and resets activeMenu to 0.
        Host.Press("Quit");
        Engine.Step();
        Assert.Equal(1, Application.loadedLevel);
        Assert.True(GameController.inst == null);
        Assert.Equal(0, LevelCounter.activeMenu);
    }

    [Fact]
    public void ReachingThePortalShowsTheWinScreenAndSavesTheResult()
    {
        Host.Fresh();
        Host.StartLevel();
        GameObject[] row = Row();
        // Each piece is toppled in line order, 0.3 s apart. The last one is then pushed along +z
        // at 8 m/s toward the portal.
        foreach (GameObject stone in row)
        {
            Levels.Topple(stone.transform);
            Engine.Run(0.3f);
        }
        row[row.Length - 1].GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 8f);
        Engine.Run(0.2f);
        // OK dismisses the notice that opens on arrival, and then the win canvas appears.
        Host.Press("OK");
        Engine.Run(1f);
        Assert.NotNull(GameObject.Find("WinCanvas"));
        // After 6.5 s the results are done: time is frozen and level 2 is the current level.
        Engine.Run(6.5f);

        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(2, LevelCounter.level);
        LevelData data = LevelCounter.levelsData[1];
        Assert.Equal(TrophyType.Gold, data.trophy);
        Assert.InRange(data.bestTime, 1, 4);
        Assert.Equal(data.bestTime, data.bestGoldTime);
        // The reward is 30 dominos plus 5 for each second under the 40 s gold limit. A best time
        // of 3 s gives 30 + 37 × 5 = 215.
        Assert.Equal(30 + (40 - data.bestTime) * 5, LevelCounter.dominos);
        Assert.Equal(LevelCounter.dominos, data.dominosWon);
        // The expected score text is built with the same "# ##0" format, so 5000 reads "5 000".
        Assert.Equal(data.bestScore.ToString("# ##0"), Text("TotalScore"));
        Assert.Equal("Your global score is now:\n<color=yellow>" + data.bestScore.ToString("# ##0") + "</color>", Text("Text"));
        Assert.True(Host.Buttons("Continue").Single().enabled);
        Assert.Contains(Analytics.events, e => e.Key == "levelWin_1" && (string)e.Value["trophy"] == "Gold");
        Host.NoErrors();
        Host.Press("Continue");
        Engine.Step();
        Assert.Equal(1, Application.loadedLevel);
        Assert.True(GameController.inst == null);
    }

    [Fact]
    public void PauseDialogStopsTimeAndRestartPastFiveSecondsCostsALife()
    {
        Host.Fresh();
        Host.StartLevel();
        // Pause freezes time and shows a single notice, and Continue resumes at full speed.
        Host.Press("PauseButton");
        Assert.Equal("Game is paused.", Host.NoticeText(Host.Notices().Single()));
        Assert.Equal(0f, Time.timeScale);
        Host.Press("Continue");
        Engine.Step();
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Host.Notices());

        // Past 5 s of play, Restart from the pause dialog first asks for confirmation. Confirming
        // costs a life and resets both clocks.
        Engine.Run(5.5f);
        Host.Press("PauseButton");
        Host.Press("Restart");
        Engine.Step();
        Assert.StartsWith("The level has been running for <color=yellow>more than 5 seconds.</color>", Host.NoticeText(Host.Notices().Single()));
        Host.Press("Restart");
        Engine.Run(0.1f);
        Assert.Equal(39, LevelCounter.lives);
        Assert.True(LevelCounter.currentTime < 1f);
        Assert.Equal(90f, GameController.inst.timeLeft, 0);
        Host.NoErrors();
    }

    [Fact]
    public void ExitFromThePauseDialogOpensTheMainMenu()
    {
        Host.Fresh();
        Host.StartLevel();
        Host.Press("PauseButton");
        // Exit opens an Exit-type confirmation. Confirming keeps all 40 lives and opens the main
        // menu.
        Host.Press("Exit");
        Engine.Step();
        Assert.Equal(DialogType.Exit, Host.Notices().Single().dialogType);
        Host.Press("Exit");
        Engine.Step();
        Assert.Equal(40, LevelCounter.lives);
        Assert.Equal(1, Application.loadedLevel);
        Assert.True(GameController.inst == null);
        Assert.Equal(0, LevelCounter.activeMenu);
    }

    [Fact]
    public void PauseDialogOpensTheStoreOverIt()
    {
        Host.Fresh();
        Host.StartLevel();
        Host.Press("PauseButton");
        // The store opens while the pause notice stays as the only notice, and Close removes the
        // store.
        Host.Press("Store");
        Engine.Step();
        Assert.True(GameObject.Find("Store").activeSelf);
        Assert.Single(Host.Notices());
        Host.Press("Close");
        Assert.Null(Object.FindObjectOfType<PopulateStore>());
    }

    [Fact]
    public void HourglassHintOpensANoticeWhoseOkComesAfterThreeQuartersOfASecond()
    {
        Host.Fresh();
        Host.StartLevel();
        // The OK button of the Hourglass notice is missing at 0.5 s and present by 0.8 s.
        GameController.inst.SetHint(HintType.Hourglass);
        InfoNotice notice = Host.Notices().Single();
        Assert.StartsWith("<color=yellow>Almost no time left!</color>", Host.NoticeText(notice));
        Engine.Run(0.5f);
        Assert.Empty(Host.Buttons("OK"));
        Engine.Run(0.3f);
        Host.Press("OK");
        Engine.Step();
        // A second Hourglass hint opens no notice.
        GameController.inst.SetHint(HintType.Hourglass);
        Assert.Empty(Host.Notices());
    }

    [Fact]
    public void TriggerNoticeOpensOnFirstEntryAndRemovesItself()
    {
        Host.Fresh();
        GameObject stone = null;
        Levels.Start(() =>
        {
            // "NEW" in the trigger text should become a line break. The stone starts at z = 2 at
            // 10 m/s, so it reaches the trigger at z = 5 within 0.4 s.
            Scenes.NoticeTrigger(new Vector3(0f, 0.5f, 5f), "Watch outNEWthe meteor!");
            stone = Scenes.Domino("Stone", null, new Vector3(0f, 0.5f, 2f));
        });
        stone.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 10f);
        Engine.Run(0.4f);
        Assert.Equal("Watch out\nthe meteor!", Host.NoticeText(Host.Notices().Single()));
        Assert.Null(GameObject.Find("NoticeTrigger"));
        Assert.Equal(0f, Time.timeScale);
        // The trigger notice offers only OK, with no Cancel, and it pauses time until OK is
        // pressed.
        Assert.Single(Host.Buttons("OK"));
        Assert.Empty(Host.Buttons("Cancel"));
        Host.Press("OK");
        Engine.Step();
        Assert.Empty(Host.Notices());
        Assert.Equal(1f, Time.timeScale);
    }
}
