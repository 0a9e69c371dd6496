/*
 * UI pieces are checked by building small scenes of HUD, menu and animation components, running
 * the engine for set times, and reading back text, fill, scale and position. Each case starts with
 * Host.Fresh. Some load the menu and a level through Host.StartLevel or Application.LoadLevel,
 * while others build loose objects with Engine.Build. Static game state in LevelCounter is set
 * before a scene starts, or read after calls, to check how the UI and the saved settings follow
 * each other. The mesh cases build single-triangle tiles and check what
 * TileWorld.TileWorldCombiner.CombineMesh leaves behind.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InterfaceTests
{
    [Fact]
    public void LevelHudShowsTimeTrophyBarsCountersAndTotalScore()
    {
        Host.Fresh();
        // A best score on levelsData[1] is expected in the total, shown with a space as the
        // thousands separator: 12345 becomes "12 345".
        LevelCounter.levelsData[1].bestScore = 12345;
        Levels.Start(() =>
        {
            GameObject hud = Scenes.Obj("HUD", null, typeof(Canvas));
            Scenes.Obj("Time", hud.transform, typeof(Text), typeof(TimeCounter));
            foreach (TrophyType trophy in new[] { TrophyType.Gold, TrophyType.Silver, TrophyType.Bronze })
                Scenes.Obj(trophy + "Bar", hud.transform, typeof(Image)).AddComponent<FillBar>().trophyType = trophy;
            Scenes.Obj("GoldIndicator", hud.transform, typeof(RectTransform), typeof(PositionIndicator));
            Scenes.Obj("SilverIndicator", hud.transform, typeof(RectTransform), typeof(PositionIndicator));
            Scenes.Obj("Lives", hud.transform, typeof(Text), typeof(UpdateLives));
            Scenes.Obj("Dominos", hud.transform, typeof(Text), typeof(UpdateDominos));
            Scenes.Obj("DominosLives", hud.transform, typeof(Text), typeof(UpdateDominosLives));
            Scenes.Obj("HighScore", hud.transform, typeof(Text), typeof(GetHighScore));
        });
        // After 50 s the gold bar is empty, the silver bar is about half full (checked to one
        // decimal) and the bronze bar is full.
        Engine.Run(50f);
        Assert.Equal("0:50", Host.Find<Text>("Time").text);
        Assert.Equal(0f, Host.Find<Image>("GoldBar").fillAmount);
        Assert.Equal(0.5f, Host.Find<Image>("SilverBar").fillAmount, 1);
        Assert.Equal(1f, Host.Find<Image>("BronzeBar").fillAmount);
        // Expected indicator x positions are 200·40/90 ≈ 88.89 for gold and 200·60/90 ≈ 133.33 for
        // silver, checked to two decimals.
        Assert.Equal(200f * 40f / 90f, ((RectTransform)GameObject.Find("GoldIndicator").transform).anchoredPosition3D.x, 2);
        Assert.Equal(200f * 60f / 90f, ((RectTransform)GameObject.Find("SilverIndicator").transform).anchoredPosition3D.x, 2);
        Assert.Equal("Total score: 12 345", Host.Find<Text>("HighScore").text);

        LevelCounter.AddLives(-1);
        LevelCounter.AddDominos(25);
        Assert.Equal("39", Host.Find<Text>("Lives").text);
        Assert.Equal("25", Host.Find<Text>("Dominos").text);
        Assert.Equal("Dominos: 25\nLives: 39", Host.Find<Text>("DominosLives").text);
        // A change in lives sets the Lives label's scale to 0 at once, and 0.4 s later it has
        // grown back to 1.
        Assert.Equal(0f, GameObject.Find("Lives").transform.localScale.x);
        Engine.Run(0.4f);
        Assert.Equal(1f, GameObject.Find("Lives").transform.localScale.x);
        Host.NoErrors();
    }

    [Fact]
    public void FailedTryStepsTheGameResolutionTowardTheTargetFrameRate()
    {
        Host.Fresh();
        Screen.currentResolution = new Resolution { width = 1920, height = 1080 };
        LevelCounter.gameScreenWidth = 960;
        LevelCounter.gameScreenHeight = 540;
        Host.StartLevel();
        Assert.Equal(960, Screen.width);
        Engine.Run(3f);
        // Three seconds of running are expected to average 50 FPS, compared at zero decimals.
        Assert.Equal(50f, FPSCounter.inst.avgFPS, 0);

        // One increment moves 960x540 to 1144x644 and counts one step. Screen.width only follows
        // once GatherData runs.
        FPSCounter.inst.IncrementResolution();
        Assert.Equal(1144, LevelCounter.gameScreenWidth);
        Assert.Equal(644, LevelCounter.gameScreenHeight);
        Assert.Equal(1, LevelCounter.nbOfDownresIncrements);
        GameController.inst.GatherData();
        Assert.Equal(1144, Screen.width);

        // With the step count at 5, a further increment leaves the width at 1144.
        LevelCounter.nbOfDownresIncrements = 5;
        FPSCounter.inst.IncrementResolution();
        Assert.Equal(1144, LevelCounter.gameScreenWidth);
        ToggleActive presets = Object.FindObjectOfType<PauseGame>().gameObject.AddComponent<ToggleActive>();
        // The low preset sets the screen to 640 wide. Reloading the save gives a height of 360,
        // which shows the preset was saved.
        presets.SetLowres();
        Assert.Equal(640, Screen.width);
        SaveLoad.Load();
        Assert.Equal(360, LevelCounter.gameScreenHeight);
        // Native resolution follows Screen.currentResolution (1920x1080), and the high preset sets
        // the height to 1080.
        MenuController.inst.SetNativeResolution();
        Assert.Equal(1920, Screen.width);
        presets.SetHighres();
        Assert.Equal(1080, LevelCounter.gameScreenHeight);
    }

    [Fact]
    public void NativeSizeIsShownEachSecondAndTheResolutionLabelStaysBlank()
    {
        Host.Fresh();
        Screen.currentResolution = new Resolution { width = 1920, height = 1080 };
        Levels.Start(() =>
        {
            Scenes.Label("Native", null, "?").gameObject.AddComponent<DisplayNativeResolution>();
            Scenes.Label("Resolution", null, "?").gameObject.AddComponent<DisplayResolution>();
        });
        // The resolution label is blank right after the level starts, and within 1.1 s the native
        // label shows "1920x1080".
        Assert.Equal("", Host.Find<Text>("Resolution").text);
        Engine.Run(1.1f);
        Assert.Equal("1920x1080", Host.Find<Text>("Native").text);
    }

    [Fact]
    public void MenuMethodsOpenTheMenuOfTheirIdAndTheNextLevel()
    {
        Host.Fresh();
        Host.StartLevel();
        // Confirming exit loads build index 1 with LevelMap active and MainMenu absent.
        Scenes.Obj("ExitButton", null, typeof(MenuMethods)).GetComponent<MenuMethods>().ExitConfirmed();
        Engine.Step();
        Assert.Equal(1, Application.loadedLevel);
        Assert.Null(GameObject.Find("MainMenu"));
        Assert.True(GameObject.Find("LevelMap").activeSelf);

        GameObject menus = GameObject.Find("Menus");
        // Activating the first child of Menus hides LevelMap.
        menus.GetComponent<MenuManager>().SetActiveMenu(menus.transform.GetChild(0).gameObject);
        Assert.Null(GameObject.Find("LevelMap"));
        menus.GetComponent<MenuMethods>().DeactivateObject(GameObject.Find("MainMenu"));
        Assert.Null(GameObject.Find("MainMenu"));
        // From index 1 the next level is index 2, loaded on the following step.
        menus.GetComponent<MenuMethods>().LoadNextLevel();
        Engine.Step();
        Assert.Equal(2, Application.loadedLevel);
        Scenes.Obj("StoreButton", null, typeof(MenuMethods)).GetComponent<MenuMethods>().ShowStore();
        Engine.Step();
        Assert.True(GameObject.Find("Store").activeSelf);
    }

    [Fact]
    public void MenuHelpersToggleScaleHideCentreAndKeepOneInstance()
    {
        Host.Fresh();
        // With level 9 set, map centring is expected to put the map at anchored x -1250.
        LevelCounter.SetLevel(9);
        GameObject target = null, sketch = null;
        RectTransform map = null;
        Engine.Build(() =>
        {
            target = Scenes.Obj("Target");
            sketch = Scenes.Obj("Sketch", null, typeof(Levelskizze));
            map = (RectTransform)Scenes.Obj("Map", null, typeof(RectTransform), typeof(LevelMapCentering)).transform;
            Scenes.Obj("Persistent", null, typeof(DestroySecondInstance));
        });
        Engine.Step();
        ToggleActive toggle = target.AddComponent<ToggleActive>();
        toggle.Toggle(target);
        Assert.False(target.activeSelf);
        toggle.Toggle(target);
        Assert.True(target.activeSelf);
        GameObject button = Scenes.Obj("Button", null, typeof(Button), typeof(ButtonAnim));
        button.GetComponent<ButtonAnim>().Scale(1.2f);
        Assert.Equal(new Vector3(1.2f, 1.2f, 1.2f), button.transform.localScale);
        sketch.GetComponent<Levelskizze>().DeactivateMe();
        Assert.False(sketch.activeSelf);
        Assert.Equal(new Vector2(-1250f, 0f), map.anchoredPosition);

        // Building a second Persistent object leaves only one DestroySecondInstance in the scene.
        Engine.Build(() => Scenes.Obj("Persistent", null, typeof(DestroySecondInstance)));
        Assert.Single(Object.FindObjectsOfType<DestroySecondInstance>());
    }

    [Fact]
    public void EndSequenceGoesToTheMenuAfterFortySecondsOnceThenAtOnce()
    {
        Host.Fresh();
        Engine.LoadScene(1);
        Engine.RegisterScene(18, () => Scenes.Obj("End", null, typeof(EndSequenceToMenu)));
        // As the last level's win screen leaves game time.
        Time.timeScale = 0f;
        Application.LoadLevel(18);
        // Although timeScale is 0, the scene still switches between 39 s and 40.5 s, so the
        // 40-second wait does not depend on game time.
        Engine.Run(39f);
        Assert.Equal(18, Application.loadedLevel);
        Engine.Run(1.5f);
        Assert.Equal(1, Application.loadedLevel);
        Assert.True(LevelCounter.endsequenceSeen);
        Assert.Equal(0, LevelCounter.activeMenu);

        // Once endsequenceSeen is set, loading index 18 returns to index 1 within two steps.
        Application.LoadLevel(18);
        Engine.Step();
        Engine.Step();
        Assert.Equal(1, Application.loadedLevel);
        Host.NoErrors();
    }

    [Fact]
    public void UiAnimationsRunFromTheirStartToTheirEnd()
    {
        Host.Fresh();
        LetterAnimation letters = null;
        Engine.Build(() =>
        {
            Image fade = Scenes.Obj("Fade", null, typeof(Image)).GetComponent<Image>();
            FadeImage fader = fade.gameObject.AddComponent<FadeImage>();
            // The fade is expected to reach alpha 0 after one step and 1 by the end. The scale
            // runs from 0 at 0.5 s to 1 at 1 s.
            fader.startFade = 1f;
            fader.endFade = 2f;
            fader.startAlpha = 0f;
            ScaleImage scaler = Scenes.Obj("Scale", null, typeof(RectTransform)).AddComponent<ScaleImage>();
            scaler.startTime = 0.5f;
            scaler.endTime = 1f;
            scaler.startScale = 0f;
            Scenes.Obj("Pop", null, typeof(Text), typeof(ScaleAndPopText));
            Scenes.Obj("Set", null, typeof(Text), typeof(SetText));
            GameObject word = Scenes.Label("Word", null, "GO!").gameObject;
            word.AddComponent<SingleLetter>().enabled = false;
            letters = word.AddComponent<LetterAnimation>();
            letters.singleLetterPrefab = word;
        });
        Engine.Step();
        Assert.Equal(0f, Host.Find<Image>("Fade").color.a);
        Assert.Equal(0f, GameObject.Find("Scale").transform.localScale.x);
        // Scaling the pop text with 12345 shows "12 345". Its scale rises above 1 at 0.3 s and
        // settles back to 1 by 2.3 s.
        Host.Find<ScaleAndPopText>("Pop").Scale(12345f);
        Host.Find<SetText>("Set").SetTo("Hello");
        Assert.Equal("Hello", Host.Find<Text>("Set").text);
        Engine.Run(0.3f);
        Assert.True(GameObject.Find("Pop").transform.localScale.x > 1f);
        Engine.Run(2f);
        Assert.Equal(1f, Host.Find<Image>("Fade").color.a);
        Assert.Equal(1f, GameObject.Find("Scale").transform.localScale.x);
        Assert.Equal("12 345", Host.Find<Text>("Pop").text);
        Assert.Equal(1f, GameObject.Find("Pop").transform.localScale.x);

        // The word "GO!" is split into one child Text per letter, in order. The children carry no
        // LetterAnimation, and the parent's own text is left empty.
        Assert.Equal(new[] { "G", "O", "!" }, letters.transform.Cast<Transform>().Select(t => t.GetComponent<Text>().text));
        Assert.All(letters.transform.Cast<Transform>(), t => Assert.Null(t.GetComponent<LetterAnimation>()));
        Assert.Equal("", letters.GetComponent<Text>().text);
        Host.NoErrors();
    }

    static Mesh Quad()
    {
        // Three vertices and one triangle, so each tile adds three vertices and three indices to a
        // combined mesh.
        return new Mesh { vertices = new[] { new Vector3(0f, 0f, 0f), new Vector3(1f, 0f, 0f), new Vector3(0f, 0f, 1f) }, triangles = new[] { 0, 1, 2 } };
    }

    static GameObject Tile(Transform parent, Vector3 position, Material material)
    {
        GameObject tile = Scenes.Obj("Tile", parent, typeof(MeshFilter), typeof(MeshRenderer));
        tile.transform.position = position;
        tile.GetComponent<MeshFilter>().sharedMesh = Quad();
        tile.GetComponent<Renderer>().sharedMaterial = material;
        return tile;
    }

    [Fact]
    public void CombineMeshMergesEnabledTilesIntoOneMeshPerMaterial()
    {
        Host.Fresh();
        Material grass = new Material { name = "Grass" }, rock = new Material { name = "Rock" };
        GameObject world = Scenes.Obj("World");
        world.transform.position = new Vector3(10f, 0f, 0f);
        // Tiles sit at world x=10 and x=12 under a parent at x=10, giving local x=0 and x=2. The
        // third tile's renderer is disabled.
        Tile(world.transform, new Vector3(10f, 0f, 0f), grass);
        Tile(world.transform, new Vector3(12f, 0f, 0f), grass);
        Tile(world.transform, new Vector3(14f, 0f, 0f), grass).GetComponent<Renderer>().enabled = false;
        TileWorld.TileWorldCombiner.CombineMesh(world, true);
        Engine.Step();

        Mesh mesh = world.GetComponent<MeshFilter>().sharedMesh;
        // Only the two enabled tiles are merged, giving six vertices. Vertex 3 is the second
        // tile's origin at local x=2. The same mesh is used for the MeshCollider, and one child
        // remains.
        Assert.Equal(6, mesh.vertices.Length);
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, mesh.triangles);
        Assert.Equal(new Vector3(2f, 0f, 0f), mesh.vertices[3]);
        Assert.Same(grass, world.GetComponent<Renderer>().sharedMaterial);
        Assert.Same(mesh, world.GetComponent<MeshCollider>().sharedMesh);
        Assert.Equal(1, world.transform.childCount);

        GameObject mixed = Scenes.Obj("Mixed");
        Tile(mixed.transform, Vector3.zero, grass);
        Tile(mixed.transform, Vector3.one, rock);
        // Two materials give two children named "combined_mesh", one using Grass and one using
        // Rock.
        TileWorld.TileWorldCombiner.CombineMesh(mixed, false);
        Engine.Step();
        Assert.Equal(new[] { "combined_mesh", "combined_mesh" }, mixed.transform.Cast<Transform>().Select(t => t.name));
        Assert.Equal(new[] { "Grass", "Rock" }, mixed.GetComponentsInChildren<Renderer>().Select(r => r.sharedMaterial.name).OrderBy(n => n));
    }
}
