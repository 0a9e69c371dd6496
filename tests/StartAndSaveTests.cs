/*
 * Starts the game from scene 0 with and without the expansion file, checks how an invalid copy
 * flag is handled, and checks that saved progress comes back after a restart.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartAndSaveTests
{
    /// <summary>
    /// Builds the path of the main expansion file, creating its folder first so the tests can write
    /// the file there.
    /// </summary>
    static string MainFile()
    {
        string folder = GooglePlayDownloader.GetExpansionFilePath();
        Directory.CreateDirectory(folder);
        return Path.Combine(folder, GooglePlayDownloader.mainFileName);
    }

    [Fact]
    public void StartWithExpansionFileOpensMainMenu()
    {
        Host.Fresh();
        File.WriteAllBytes(MainFile(), new byte[4]);
        Engine.LoadScene(0);
        Engine.Step();
        Assert.Equal(1, Application.loadedLevel);
        Assert.NotNull(MenuController.inst);
        Assert.True(GameObject.Find("MainMenu").activeSelf);
        Assert.Null(GameObject.Find("LevelMap"));
        Host.NoErrors();
    }

    [Fact]
    public void StartWithoutExpansionFilePollsUntilItAppearsThenLoadsIt()
    {
        Host.Fresh();
        Engine.LoadScene(0);
        // Without the file the preloader stays in scene 0. Once the file exists it loads scene 1
        // within 0.6 s and is itself gone.
        Engine.Run(1.2f);
        Assert.Equal(0, Application.loadedLevel);
        File.WriteAllBytes(MainFile(), new byte[4]);
        Engine.Run(0.6f);
        Assert.Equal(1, Application.loadedLevel);
        Assert.True(Object.FindObjectOfType<OBBPreloader>() == null);
    }

    [Fact]
    public void InvalidCopyShowsNoticeDeletesExpansionFileAndStops()
    {
        Host.Fresh();
        string file = MainFile();
        File.WriteAllBytes(file, new byte[4]);
        // The false flag is saved and only the in-memory value is reset, so the start reads false
        // back from the save.
        LevelCounter.validGameCopy = false;
        SaveLoad.Save();
        LevelCounter.validGameCopy = true;
        Engine.LoadScene(0);
        Engine.Run(1f);
        Assert.False(LevelCounter.validGameCopy);
        Assert.True(GameObject.Find("InvalidCopyNotice").activeSelf);
        // An invalid copy deletes the expansion file and stays in scene 0, and Quit asks the
        // engine to quit.
        Assert.False(File.Exists(file));
        Assert.Equal(0, Application.loadedLevel);
        Host.Press("Quit");
        Assert.True(Engine.quitRequested);
    }

    [Fact]
    public void ProgressSurvivesARestart()
    {
        Host.Fresh();
        LevelCounter.SetLevel(5);
        LevelCounter.AddLives(-3);
        LevelCounter.AddDominos(1234);
        LevelCounter.dragonOwned = true;
        LevelCounter.levelsData[3].bestScore = 4200;
        LevelCounter.levelsData[3].trophy = TrophyType.Silver;
        SaveLoad.Save();

        // Restart resets lives to 40. Load then raises OnLoadCompleted and brings back 40 − 3 = 37
        // lives, with the high score reading 4200.
        Host.Restart();
        Assert.Equal(40, LevelCounter.lives);
        bool loaded = false;
        SaveLoad.LoadCompleted raised = () => loaded = true;
        SaveLoad.OnLoadCompleted += raised;
        SaveLoad.Load();
        SaveLoad.OnLoadCompleted -= raised;
        Assert.True(loaded);
        Assert.Equal(5, LevelCounter.level);
        Assert.Equal(37, LevelCounter.lives);
        Assert.Equal(1234, LevelCounter.dominos);
        Assert.True(LevelCounter.dragonOwned);
        Assert.Equal(4200, LevelCounter.levelsData[3].bestScore);
        Assert.Equal(TrophyType.Silver, LevelCounter.levelsData[3].trophy);
        Assert.Equal(4200, LevelCounter.ReturnHighScore());
    }
}
