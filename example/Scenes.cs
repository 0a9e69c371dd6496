// The host's part: the scenes the game opens, built in code as their scene files would build
// them, with the game's own classes.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        // Indices match the order the game loads: 0 start, 1 main menu, 2 the level.
        Engine.RegisterScene(0, StartScene);
        Engine.RegisterScene(1, MainMenu);
        Engine.RegisterScene(2, Level);
        // Only scenes at index 2 or above get their dominoes chained, so the start scene and main
        // menu are left alone.
        Engine.sceneLoaded = level => { if (level >= 2) LinkDominoes(); };
    }

    public static GameObject Obj(string name, Transform parent = null, params Type[] components)
    {
        // A null parent leaves the object at the scene root; with a parent, SetParent with false
        // keeps the local position, rotation and scale as they are.
        GameObject go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Obj(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// The child label shows the button's own name, and its object carries that name too, which is
    /// what Program.Press searches by; Image is added before Button.
    /// </summary>
    public static Button MakeButton(string name, Transform parent)
    {
        GameObject go = Obj(name, parent, typeof(Image));
        Label("Text", go.transform, name);
        return go.AddComponent<Button>();
    }

    public static GameObject Effect(string name)
    {
        return Engine.MakePrefab(Obj(name, null, typeof(ParticleSystem)));
    }

    // ---- prefabs ----

    public static GameObject InfoNoticePrefab()
    {
        GameObject root = Obj("InfoNotice", null, typeof(Canvas), typeof(MenuMethods));
        // InfoNotice.Awake reads its text at child(0).child(0), so Panel must be the root's first
        // child and this Text the panel's first child, ahead of the image and buttons.
        GameObject panel = Obj("Panel", root.transform, typeof(Image));
        Label("Text", panel.transform);
        // The image and the eleven buttons are wired into the component after it is added, one
        // field per button.
        InfoNotice notice = root.AddComponent<InfoNotice>();
        notice.image = Obj("Image", panel.transform).AddComponent<Image>();
        notice.buttonOK = MakeButton("OK", panel.transform);
        notice.buttonCancel = MakeButton("Cancel", panel.transform);
        notice.buttonBuy = MakeButton("Buy", panel.transform);
        notice.buttonTrade = MakeButton("Trade", panel.transform);
        notice.buttonStore = MakeButton("Store", panel.transform);
        notice.buttonYes = MakeButton("Yes", panel.transform);
        notice.buttonNo = MakeButton("No", panel.transform);
        notice.buttonRestart = MakeButton("Restart", panel.transform);
        notice.buttonExit = MakeButton("Exit", panel.transform);
        notice.buttonContinue = MakeButton("Continue", panel.transform);
        notice.buttonMainMenu = MakeButton("Menu", panel.transform);
        // Saved hidden: the image and the buttons show when a caller activates them.
        foreach (Transform part in panel.transform) part.gameObject.SetActive(part.name == "Text");
        return Engine.MakePrefab(root);
    }

    public static GameObject NoLivesPrefab()
    {
        GameObject root = Obj("NoLives", null, typeof(Canvas), typeof(MenuMethods));
        NoLives noLives = root.AddComponent<NoLives>();
        noLives.text = Label("Text", root.transform);
        MenuMethods menuMethods = root.GetComponent<MenuMethods>();
        Button quit = MakeButton("Quit", root.transform);
        // Listeners run in the order added: QuitToMainMenu first, then LoadMainMenu(0).
        quit.onClick.AddListener(noLives.QuitToMainMenu);
        quit.onClick.AddListener(() => menuMethods.LoadMainMenu(0));
        return Engine.MakePrefab(root);
    }

    public static GameObject StoreCanvasPrefab(GameObject infoNotice)
    {
        GameObject root = Obj("StoreCanvas", null, typeof(Canvas), typeof(MenuManager), typeof(MenuMethods));
        GameObject store = Obj("Store", root.transform);
        Label("Title", store.transform, "Store");
        MenuMethods menuMethods = root.GetComponent<MenuMethods>();
        // Close deactivates the whole store canvas root, not only the Store child.
        MakeButton("Close", store.transform).onClick.AddListener(() => menuMethods.DeactivateObject(root));
        GameObject scrollView = Obj("ScrollView", store.transform);
        Obj("Scrollbar", scrollView.transform);
        GameObject viewport = Obj("Viewport", scrollView.transform);
        Obj("Content", viewport.transform);

        // The item is built as a template of Icon, Panel/Text and Button, then made into the
        // prefab PopulateStore uses for each entry.
        GameObject item = Obj("StoreItem", null, typeof(Image));
        Obj("Icon", item.transform, typeof(Image));
        GameObject itemPanel = Obj("Panel", item.transform);
        Label("Text", itemPanel.transform);
        item.AddComponent<Button>();

        PopulateStore populate = store.AddComponent<PopulateStore>();
        // The same notice prefab the level controller receives, since LevelController passes its
        // own.
        populate.infoNotice = infoNotice;
        populate.itemPrefab = Engine.MakePrefab(item);
        // Seven entries, kept in the order listed; each pairs a cost with the amount granted, e.g.
        // Lives costs 100 for 10.
        populate.itemList = new List<StoreItem>
        {
            new StoreItem { itemType = StoreItemType.Lives, itemCost = 100, itemAmount = 10, itemDescription = "10 Lives" },
            new StoreItem { itemType = StoreItemType.WorldKey, itemCost = 12500, itemAmount = 1, itemDescription = "World Key" },
            new StoreItem { itemType = StoreItemType.Bonus_Time, itemCost = 150, itemAmount = 3, itemDescription = "3 Time Bonuses" },
            new StoreItem { itemType = StoreItemType.Bonus_Slowmo, itemCost = 150, itemAmount = 3, itemDescription = "3 Slow Motion Bonuses" },
            new StoreItem { itemType = StoreItemType.Dragon, itemCost = 2000, itemAmount = 1, itemDescription = "Little Dragon" },
            new StoreItem { itemType = StoreItemType.Dominos, itemCost = 199, itemAmount = 5000, itemDescription = "5 000 Dominos" },
            new StoreItem { itemType = StoreItemType.Video, itemCost = 0, itemAmount = 15, itemDescription = "Video" },
        };
        return Engine.MakePrefab(root);
    }

    public static GameObject LoadingCanvasPrefab()
    {
        GameObject root = Obj("LoadingCanvas", null, typeof(Canvas), typeof(MenuManager));
        Label("Loading", root.transform, "Loading...");
        return Engine.MakePrefab(root);
    }

    // ---- scenes ----

    static void StartScene()
    {
        // The invalid-copy notice is built and deactivated before the preloader is made, and the
        // preloader holds it as alphaVersionInvalid.
        GameObject invalid = Obj("InvalidCopyNotice", null, typeof(Canvas));
        Label("Text", invalid.transform, "This copy of the game is not valid.");
        invalid.SetActive(false);
        OBBPreloader preloader = Obj("Preloader").AddComponent<OBBPreloader>();
        preloader.alphaVersionInvalid = invalid;
        // Added after the notice was deactivated, the Quit button stays hidden with it as its
        // child.
        MakeButton("Quit", invalid.transform).onClick.AddListener(preloader.QuitGame);
    }

    static void MainMenu()
    {
        // The menu music clip is assigned right after AddComponent returns.
        Obj("MenuController").AddComponent<MenuController>().menuMusic = new AudioClip { name = "menu_music" };
        Obj("FPSCounter", null, typeof(Text), typeof(FPSCounter));
        // MainMenu becomes child 0 and LevelMap child 1 of the MenuManager object;
        // MenuController.Awake chooses a child by LevelCounter.activeMenu.
        GameObject menus = Obj("Menus", null, typeof(Canvas), typeof(MenuManager));
        MenuMethods menuMethods = menus.AddComponent<MenuMethods>();
        GameObject main = Obj("MainMenu", menus.transform);
        // Program presses this button, named "Play", to go on from the main menu.
        MakeButton("Play", main.transform).onClick.AddListener(menuMethods.LoadNextLevel);
        Obj("LevelMap", menus.transform);
    }

    public static GameController LevelController()
    {
        // One notice prefab is shared by the controller and the store canvas.
        GameObject infoNotice = InfoNoticePrefab();
        GameController gc = Obj("GameController").AddComponent<GameController>();
        gc.levelName = "First Steps";
        // Trophy times fall from bronze to gold, 90, 60 and 40 seconds, while the values rise 10,
        // 20, 30.
        gc.bronzeTime = 90f;
        gc.silverTime = 60f;
        gc.goldTime = 40f;
        gc.valueBronze = 10;
        gc.valueSilver = 20;
        gc.valueGold = 30;
        gc.audioLoop = new AudioClip { name = "level_music" };
        gc.particleEffectHit = Effect("HitEffect");
        gc.particleEffectDeath = Effect("DeathEffect");
        gc.dominoColorActive = Color.white;
        gc.dominoColorInactive = new Color(0.3f, 0.3f, 0.3f);
        gc.infoNotice = infoNotice;
        gc.noLives = NoLivesPrefab();
        gc.storeCanvas = StoreCanvasPrefab(infoNotice);
        gc.loadingCanvas = LoadingCanvasPrefab();
        return gc;
    }

    public static GameObject MainCamera(Vector3 position)
    {
        GameObject cam = Obj("Main Camera", null, typeof(Camera));
        // Camera.main finds the camera by this tag, and Program taps through it.
        cam.tag = "MainCamera";
        cam.transform.position = position;
        // Pitched 45 degrees down and turned 180 about y, it looks toward -z; from (0, 10, 10) its
        // line of sight meets the ground plane y = 0 at z = 0, where the first domino stands.
        cam.transform.rotation = Quaternion.Euler(45f, 180f, 0f);
        cam.AddComponent<CameraDrag>().cameraBounds = new float[] { -30f, 30f, -30f, 60f };
        CameraFollow follow = cam.AddComponent<CameraFollow>();
        follow.reachList = new List<GameObject>();
        follow.replaceList = new List<GameObject>();
        cam.AddComponent<SnapToCheckpoint>();
        // The ground box is made with every camera, 200 by 200 and one unit thick.
        Obj("Ground_Box", null, typeof(BoxCollider)).GetComponent<BoxCollider>().size = new Vector3(200f, 1f, 200f);
        return cam;
    }

    public static GameObject Domino(string name, Transform parent, Vector3 position)
    {
        GameObject domino = Obj(name, parent, typeof(MeshRenderer), typeof(Rigidbody));
        domino.transform.position = position;
        // A thin box collider: 0.6 wide, 1 high, 0.15 deep along z, the direction the row runs.
        domino.AddComponent<BoxCollider>().size = new Vector3(0.6f, 1f, 0.15f);
        domino.GetComponent<Renderer>().sharedMaterial = new Material { name = "Domino" };
        return domino;
    }

    public static void DominoRow(DominoType type, Vector3 from, int count, float spacing, GameObject particleEffect = null)
    {
        // One parent per row carries the SetupDomino component; the dominoes are its children,
        // named type_index.
        GameObject row = Obj(type + "Row");
        SetupDomino setup = row.AddComponent<SetupDomino>();
        setup.dominoType = type;
        setup.Pushable_ParticleEffect = particleEffect;
        // Example: from z = 1.5, count 4, spacing 1.5 places dominoes at z = 1.5, 3, 4.5 and 6.
        for (int i = 0; i < count; i++) Domino(type + "_" + i, row.transform, from + new Vector3(0f, 0f, spacing * i));
    }

    // The dominoes in line, each pointing at the next one along z.
    static void LinkDominoes()
    {
        // The loop stops one short of the end, so the highest-z domino gets no next one, and a
        // list of zero or one sets nothing.
        List<DominoData> dominoes = new List<DominoData>(UnityEngine.Object.FindObjectsOfType<DominoData>());
        dominoes.Sort((a, b) => a.transform.position.z.CompareTo(b.transform.position.z));
        for (int i = 0; i + 1 < dominoes.Count; i++) dominoes[i].nextInLine = dominoes[i + 1].gameObject;
    }

    public static LevelStart LevelStartCanvas()
    {
        GameObject canvas = Obj("LevelStartCanvas", null, typeof(Canvas));
        Obj("LevelName", canvas.transform, typeof(Text), typeof(TextLevelName));
        Obj("LevelNumber", canvas.transform, typeof(Text), typeof(TextLevelNumber));
        // Each trophy kind gets a time label and a reward label, set by trophyType.
        foreach (TrophyType trophy in new[] { TrophyType.Bronze, TrophyType.Silver, TrophyType.Gold })
        {
            Obj("Trophy" + trophy, canvas.transform, typeof(Text)).AddComponent<TextTrophy>().trophyType = trophy;
            Obj("Reward" + trophy, canvas.transform, typeof(Text)).AddComponent<TextReward>().trophyType = trophy;
        }
        GameObject levelData = Obj("LevelData", canvas.transform, typeof(Text));
        // The three icons are children of LevelData before TextLevelData is added to it.
        foreach (string icon in new[] { "BronzeIcon", "SilverIcon", "GoldIcon" }) Obj(icon, levelData.transform, typeof(Image));
        levelData.AddComponent<TextLevelData>();
        LevelStart levelStart = canvas.AddComponent<LevelStart>();
        // Program presses this button, named "Start", which calls StartLevel.
        MakeButton("Start", canvas.transform).onClick.AddListener(levelStart.StartLevel);
        return levelStart;
    }

    public static GameObject WinCanvas()
    {
        GameObject canvas = Obj("WinCanvas", null, typeof(Canvas), typeof(CanvasGroup), typeof(MenuMethods));
        LevelWin win = canvas.AddComponent<LevelWin>();
        MenuMethods menuMethods = canvas.GetComponent<MenuMethods>();
        // The trophy and ribbon transforms are cast to RectTransform; RibbonText is the ribbon's
        // child.
        win.trophyImage = (RectTransform)Obj("Trophy", canvas.transform, typeof(Image)).transform;
        win.ribbon = (RectTransform)Obj("Ribbon", canvas.transform, typeof(Image)).transform;
        win.ribbonText = Label("RibbonText", win.ribbon);
        GameObject popup = Obj("HighScorePopup", canvas.transform);
        GameObject box = Obj("Box", Obj("Panel", popup.transform).transform);
        Label("Title", box.transform, "New high score!");
        Label("Text", box.transform);
        // The high-score popup starts hidden.
        popup.SetActive(false);
        // Six stars, each a RectTransform with an Image child, collected in starParents in
        // creation order.
        for (int i = 0; i < 6; i++)
        {
            GameObject star = Obj("Star" + i, canvas.transform, typeof(RectTransform));
            Obj("Image", star.transform, typeof(Image));
            win.starParents.Add((RectTransform)star.transform);
        }
        // Program.Score reads these five labels by name: TimeScore, ToppleScore, BonusPenalty,
        // TotalScore and Reward.
        win.timeScore = Obj("TimeScore", canvas.transform, typeof(Text)).AddComponent<ScaleAndPopText>();
        win.toppleScore = Obj("ToppleScore", canvas.transform, typeof(Text)).AddComponent<ScaleAndPopText>();
        win.bonusPenalty = Obj("BonusPenalty", canvas.transform, typeof(Text)).AddComponent<ScaleAndPopText>();
        win.totalScore = Obj("TotalScore", canvas.transform, typeof(Text)).AddComponent<ScaleAndPopText>();
        win.reward = Obj("Reward", canvas.transform, typeof(Text)).AddComponent<ScaleAndPopText>();
        Button next = MakeButton("Continue", canvas.transform);
        next.onClick.AddListener(menuMethods.ExitConfirmed);
        win.buttonContinue = next.gameObject;
        // Continue and Store each get their own CanvasGroup.
        win.buttonContinue.AddComponent<CanvasGroup>();
        Button store = MakeButton("Store", canvas.transform);
        store.onClick.AddListener(menuMethods.ShowStore);
        win.buttonStore = store.gameObject;
        win.buttonStore.AddComponent<CanvasGroup>();
        // Built inactive, so Program's GameObject.Find sees it only once something activates it.
        canvas.SetActive(false);
        return canvas;
    }

    /// <summary>A trigger across the way whose notice prefab shows its OK button.</summary>
    public static TriggerInfoNotice NoticeTrigger(Vector3 position, string text)
    {
        GameObject trigger = Obj("NoticeTrigger", null, typeof(BoxCollider));
        trigger.transform.position = position;
        trigger.GetComponent<BoxCollider>().isTrigger = true;
        trigger.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 0.5f);
        TriggerInfoNotice triggerNotice = trigger.AddComponent<TriggerInfoNotice>();
        // Each trigger gets its own notice prefab with OK already active, so every notice opened
        // from it shows OK for Program to press.
        triggerNotice.infoNotice = InfoNoticePrefab();
        triggerNotice.infoNotice.GetComponent<InfoNotice>().buttonOK.gameObject.SetActive(true);
        triggerNotice.text = text;
        return triggerNotice;
    }

    /// <summary>One short level: a pushable start domino, four plain ones, the portal behind them.</summary>
    static void Level()
    {
        GameController gc = LevelController();
        MainCamera(new Vector3(0f, 10f, 10f));
        LevelStartCanvas();
        GameObject ui = Obj("UICanvas", null, typeof(Canvas));
        GameObject pause = Obj("PauseButton", ui.transform, typeof(Button), typeof(PauseGame));
        // The pause button's click calls its own PauseGame component.
        pause.GetComponent<Button>().onClick.AddListener(pause.GetComponent<PauseGame>().CallPauseDialog);
        Obj("Time", ui.transform, typeof(Text), typeof(TimeCounter));
        // A single pushable domino at the origin, raised 0.5 so its one-unit height rests on the
        // ground, with its own glow effect.
        DominoRow(DominoType.Pushable, Vector3.up * 0.5f, 1, 0f, Effect("PushableGlow"));
        DominoRow(DominoType.Standard, new Vector3(0f, 0.5f, 1.5f), 4, 1.5f);
        // Placed at z = 7, between the last domino at z = 6 and the portal at z = 8.
        NoticeTrigger(new Vector3(0f, 0.5f, 7f), "The portal is ahead:NEWthe last domino must enter it.");
        GameObject portal = Obj("Portal", null, typeof(BoxCollider));
        portal.transform.position = new Vector3(0f, 0.5f, 8f);
        portal.GetComponent<BoxCollider>().isTrigger = true;
        portal.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 1f);
        // The portal holds the inactive win canvas.
        portal.AddComponent<Portal>().canvas = WinCanvas();
    }
}
