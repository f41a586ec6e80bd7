/*
 * Builds the menu scene from plain objects, registers it as build scene 0 ahead of the level
 * scenes, and offers the helpers the menu tests use to act as a player. LoadMenu calls
 * RegisterScenes, which writes the build list and registers a "Menu" builder, then loads index 0
 * and returns the rig that the builder handed back. Build creates every object under an inactive
 * root, wires the fields the inspector would set, and only then activates the root, so each Awake
 * sees finished wiring. Add, Panel and Btn are also imported by HubMenuRig, and NewSave resets the
 * data folder before PlayerData reads it.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The menu scene (build index 0) as the editor would hold it: title panels, world map with its
/// level list and info panel, the character store (inactive until shown), the loading screen and
/// MenuSceneInitial, wired as the inspector wires them. Built under an inactive root that is
/// switched on at once, as a scene load wakes its objects.
/// </summary>
public class MenuSceneRig
{
    /// <summary>
    /// The order here sets the build indexes and the per-level order: with "Menu" first and
    /// "Level0" last, Level1-1 is index 1, Level2-1 is index 4 and Level0 is index 5.
    /// stages.levelList[i] and map.buttons[i] are built from the same entry.
    /// </summary>
    public static readonly string[] LevelScenes = { "Level1-1", "Level1-2", "Level1-3", "Level2-1" };

    public GameObject root;
    public UI_MainPanel mainPanel;
    public Button creditButton, mainFirst;
    public UI_GameLogo logo;
    public UI_ExtraElements extras;
    public UI_WorldMapPanel worldMap;
    public Button mapBack;
    public UI_CreditPanel credits;
    public Button creditBack;
    public StageLevelManager stages;
    public UI_Map map;
    public UI_LevelInfoPanel info;
    public UI_Store store;
    public UI_LoadingScreenPanel loading;
    public MenuSceneInitial initial;
    public UI_StoryModeButton story;
    public UI_Level0Comic comic;
    public Sprite[] pages;

    /// <summary>Registers the menu as build index 0 followed by the level scenes.</summary>
    public static void RegisterScenes(System.Action<MenuSceneRig> onMenu = null)
    {
        SceneManager_Build();
        // The registered callback builds a new rig each time it runs and, when onMenu is given,
        // passes that rig on.
        UnityEngine.SceneManagement.SceneManager.Register("Menu", () => { MenuSceneRig m = Build(); if (onMenu != null) onMenu(m); });
    }

    /// <summary>The game's start: build index 0, the menu, is loaded.</summary>
    public static MenuSceneRig LoadMenu()
    {
        // Stays null unless LoadScene(0) runs the registered builder before it returns, so the
        // returned rig is whatever that load produced.
        MenuSceneRig menu = null;
        RegisterScenes(m => menu = m);
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        return menu;
    }

    static void SceneManager_Build()
    {
        // "Menu" must come first so that LoadScene(0) reaches the menu builder.
        var list = new List<string> { "Menu" };
        list.AddRange(LevelScenes);
        list.Add("Level0");
        UnityEngine.SceneManagement.SceneManager.buildScenes = list;
    }

    /// <summary>Builds the scene; <paramref name="more"/> adds objects of a scene that also holds these (before any Awake).</summary>
    public static MenuSceneRig Build(System.Action<MenuSceneRig> more = null)
    {
        var m = new MenuSceneRig();
        m.root = new GameObject("MenuScene");
        // Inactive until the end of Build, so no component on the tree wakes while its fields are
        // still unset.
        m.root.SetActive(false);
        Transform r = m.root.transform;
        Add<EventSystem>(r, "EventSystem");
        // First in the scene: its Awake locks the levels before UI_Map's Awake hides the locked buttons.
        m.stages = Add<StageLevelManager>(r, "StageLevelManager");
        // Every level gets the same loadout and an empty checkPieceId array, so code that walks
        // the pieces sees none rather than null.
        m.stages.levelList = new List<LevelInfo>();
        foreach (string scene in LevelScenes)
            m.stages.levelList.Add(new LevelInfo
            {
                sceneName = scene, levelName = scene, checkPieceId = new int[0],
                mainCharacter = CharacterType.CIRNO, mainAmmo = 50, subCharacter = CharacterType.MARISA, subAmmo = 30,
            });
        // The audio manager gets a mixer, and the click source that both the map audio and the
        // store use is placed on the AudioSources object.
        AudioManager audio = Add<AudioManager>(r, "AudioManager");
        audio.masterMixer = new AudioMixer();
        UI_MenuAudioSources sources = Add<UI_MenuAudioSources>(r, "AudioSources");
        sources.click = sources.gameObject.AddComponent<AudioSource>();
        UI_MapAudioCTL mapAudio = Add<UI_MapAudioCTL>(r, "MapAudio");
        mapAudio.audioSources = sources;

        m.mainPanel = Panel<UI_MainPanel>(r);
        // The story button is the first selected item and also carries UI_StoryModeButton.
        m.mainFirst = Btn(m.mainPanel.transform, "StoryButton");
        m.creditButton = Btn(m.mainPanel.transform, "CreditButton");
        m.mainPanel.gameObject.AddComponent<UI_SetSelected>().target = m.mainFirst.gameObject;
        m.story = m.mainFirst.gameObject.AddComponent<UI_StoryModeButton>();
        m.logo = Panel<UI_GameLogo>(r);
        m.extras = Panel<UI_ExtraElements>(r);
        m.credits = Panel<UI_CreditPanel>(r);
        m.credits.creditAnimator = Add<Animator>(m.credits.transform, "CreditRoll");
        m.creditBack = Btn(m.credits.transform, "Back");

        m.worldMap = Panel<UI_WorldMapPanel>(r);
        m.mapBack = Btn(m.worldMap.transform, "Back");
        m.map = Add<UI_Map>(m.worldMap.transform, "Map");
        m.info = Add<UI_LevelInfoPanel>(m.worldMap.transform, "InfoPanel");
        m.loading = Panel<UI_LoadingScreenPanel>(r);
        m.loading.text = Add<Text>(m.loading.transform, "Caption");

        m.comic = Add<UI_Level0Comic>(r, "Comic");
        Transform c = m.comic.transform;
        m.comic.thisCanvasGroup = m.comic.gameObject.AddComponent<CanvasGroup>();
        m.comic.blackPanel = Add<Image>(c, "Black");
        m.comic.whitePanel = Add<Image>(c, "White");
        m.comic.comicPanel = Add<CanvasGroup>(c, "Panel");
        m.comic.comicView = Add<Image>(m.comic.comicPanel.transform, "View");
        m.comic.comicViewText = Add<Text>(m.comic.comicPanel.transform, "Caption");
        // Two pages, where the first has two captions and the second has one, so a test can follow
        // the captions across a page change.
        m.pages = new[] { NewSprite(), NewSprite() };
        m.comic.comicPackArray = new[]
        {
            new UI_Level0Comic.ComicPack { sprite = m.pages[0], texts = new[] { "A1", "A2" } },
            new UI_Level0Comic.ComicPack { sprite = m.pages[1], texts = new[] { "B1" } },
        };
        m.comic.loadingPanel = m.loading;
        m.story.loadingPanel = m.loading;
        m.story.comic = m.comic;

        m.stages.loadingPanel = m.loading;

        // One button per level, named after its scene and in LevelScenes order.
        m.map.buttons = new List<Button>();
        foreach (string scene in LevelScenes) m.map.buttons.Add(Btn(m.map.transform, scene));
        m.map.startButton = Btn(m.map.transform, "Start");
        Add<Text>(m.map.startButton.transform, "Label");
        m.map.infoPanel = m.info;
        m.map.worldMap = m.worldMap;

        m.info.locationTitle = Add<Text>(m.info.transform, "LocationTitle");
        m.info.locationText = Add<Text>(m.info.transform, "LocationText");
        m.info.levelImage = Add<Image>(m.info.transform, "LevelImage");
        m.info.levelTitle = Add<Text>(m.info.transform, "LevelTitle");
        m.info.levelText = Add<Text>(m.info.transform, "LevelText");
        m.info.deathPenaltyObj = new GameObject("DeathPenalty");
        m.info.deathPenaltyObj.transform.SetParent(m.info.transform, false);
        m.info.deathPenaltyPoint = Add<Text>(m.info.deathPenaltyObj.transform, "Points");
        m.info.collection = new GameObject("Collection");
        m.info.collection.transform.SetParent(m.info.transform, false);
        m.info.collectionImage = new List<Image>();
        // Three collection slots, created in order as Piece0, Piece1 and Piece2.
        for (int i = 0; i < 3; i++) m.info.collectionImage.Add(Add<Image>(m.info.collection.transform, "Piece" + i));
        m.info.start = Add<Animator>(m.info.transform, "Start").gameObject;
        m.info.start.AddComponent<RectTransform>();

        // The store is built inactive, and the map and the stage manager hold the same instance.
        m.store = BuildStore(r, m, mapAudio);
        m.map.uiStore = m.store;
        m.stages.uiStore = m.store;

        m.worldMap.mainPanel = m.mainPanel;
        m.worldMap.gameLogo = m.logo;
        m.worldMap.extraElements = m.extras;
        m.worldMap.uiMap = m.map;
        m.worldMap.infoPanel = m.info;
        m.credits.mainPanel = m.mainPanel;
        m.credits.gameLogo = m.logo;
        m.credits.extraElements = m.extras;

        // Persistent onClick calls set in the inspector (the credit button does what
        // MenuSceneInitial does for the ending, without skipping the animations).
        m.mainFirst.onClick.AddListener(m.mainPanel.StoryMode);
        m.creditButton.onClick.AddListener(m.mainPanel.Credit);
        m.creditButton.onClick.AddListener(m.logo.ToLeft);
        m.creditButton.onClick.AddListener(m.extras.HideUI);
        m.creditButton.onClick.AddListener(m.credits.ShowUI);
        m.creditBack.onClick.AddListener(m.credits.Back);
        m.mapBack.onClick.AddListener(m.worldMap.Back);

        m.initial = Add<MenuSceneInitial>(r, "MenuSceneInitial");
        m.initial.worldMap = m.worldMap;
        m.initial.map = m.map;
        m.initial.gameLogo = m.logo;
        m.initial.mainPanel = m.mainPanel;
        m.initial.extraElement = m.extras;
        m.initial.creditPanel = m.credits;

        // Extra objects are added while the root is still inactive, so they wake together with the
        // menu.
        if (more != null) more(m);
        m.root.SetActive(true);
        return m;
    }

    /// <summary>
    /// Builds the character store under its own inactive object, so it stays hidden until something
    /// activates it. Its map canvas group is the one that Panel added to the world map.
    /// </summary>
    static UI_Store BuildStore(Transform r, MenuSceneRig m, UI_MapAudioCTL mapAudio)
    {
        GameObject go = new GameObject("Store");
        go.transform.SetParent(r, false);
        go.SetActive(false);
        UI_Store s = go.AddComponent<UI_Store>();
        Transform t = go.transform;
        s.mainChangeButton = Btn(t, "MainChange");
        s.mainIcon = Add<Image>(t, "MainIcon");
        s.subChangeButton = Btn(t, "SubChange");
        s.subIcon = Add<Image>(t, "SubIcon");
        s.changePanel = Add<Image>(t, "ChangePanel");
        s.changePanelContent = Add<Image>(s.changePanel.transform, "Content");
        s.changePanelBackButton = Btn(s.changePanel.transform, "Back");
        s.itemTpl = Add<UI_Store_Item>(s.changePanelContent.transform, "ItemTpl");
        s.itemTpl.gameObject.AddComponent<RectTransform>();
        s.itemTpl.button = s.itemTpl.gameObject.AddComponent<Button>();
        s.itemTpl.icon = Add<Image>(s.itemTpl.transform, "Icon");
        s.itemTpl.cost = Add<Text>(s.itemTpl.transform, "Cost");
        s.point = Add<Text>(t, "Point");
        s.startButton = Btn(t, "Start");
        s.backToMenuButton = Btn(t, "BackToMenu");
        s.mapContentCanvasGroup = m.worldMap.GetComponent<CanvasGroup>();
        s.uiMap = m.map;
        s.uiAudioCtl = mapAudio;
        // Costs and ammo by character: CIRNO 20 and 50, MARISA 20 and 30, BYAKUREN 30 and 40,
        // REISEN 80 and 60.
        s.iconMap = new[]
        {
            Icon(CharacterType.CIRNO, 20, 50), Icon(CharacterType.MARISA, 20, 30),
            Icon(CharacterType.BYAKUREN, 30, 40), Icon(CharacterType.REISEN, 80, 60),
        };
        return s;
    }

    static UI_Store.CharacterIcon Icon(CharacterType type, int cost, float ammo)
    {
        // Each icon gets its own new sprite, so icons can be told apart by reference.
        return new UI_Store.CharacterIcon { type = type, sprite = NewSprite(), cost = cost, ammo = ammo };
    }

    /// <summary>
    /// A 4x4 blank texture with its pivot at the corner, enough for any Image that needs a sprite.
    /// </summary>
    public static Sprite NewSprite() { return Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero); }

    // --- scene-building and player-action helpers shared by the menu tests ---

    public static T Add<T>(Transform parent, string name) where T : Component
    {
        // With a null parent the object stays at the scene root, which is how NewSave places the
        // input manager.
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    /// <summary>An animated panel: Animator and CanvasGroup beside the panel script.</summary>
    public static T Panel<T>(Transform parent) where T : Component
    {
        // The RectTransform is added first, so the panel script finds a UI transform, and the
        // Animator and CanvasGroup are what Playing and Interactable later read.
        GameObject go = new GameObject(typeof(T).Name);
        go.transform.SetParent(parent, false);
        go.AddComponent<RectTransform>();
        go.AddComponent<Animator>();
        go.AddComponent<CanvasGroup>();
        return go.AddComponent<T>();
    }

    public static Button Btn(Transform parent, string name)
    {
        // The Image gives the button a graphic, and the Button goes on that same object.
        Button b = Add<Image>(parent, name).gameObject.AddComponent<Button>();
        return b;
    }

    /// <summary>A player's click: the button reacts only when shown, enabled and interactable.</summary>
    public static void Click(Button b)
    {
        // Sends one left-button click through the current EventSystem directly, with no raycast or
        // pointer position involved.
        b.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
    }

    public static bool Playing(Component panel, string state)
    {
        Animator a = panel.GetComponent<Animator>();
        // Checks only layer 0's current state, not a transition target, and is false whenever the
        // Animator is disabled.
        return a.enabled && a.GetCurrentAnimatorStateInfo(0).IsName(state);
    }

    /// <summary>
    /// Needs a CanvasGroup on the panel, as Panel adds one; without it GetComponent returns null
    /// and this line throws.
    /// </summary>
    public static bool Interactable(Component panel) { return panel.GetComponent<CanvasGroup>().interactable; }

    /// <summary>
    /// A first start on this machine: the persistent input manager (which PlayerData's static
    /// constructor needs), no save.xml or config.xml, and PlayerData loaded from the new save.
    /// </summary>
    public static void NewSave()
    {
        // Created only when none exists, so calling NewSave again keeps the single persistent
        // manager.
        if (PlayerInputsManager.instance == null) Add<PlayerInputsManager>(null, "PlayerInputsManager");
        // The same deletion as GameTest.ClearDataFolder, done here because this helper is static
        // and is also called outside a test's constructor.
        foreach (string f in new[] { "save.xml", "config.xml" })
            if (File.Exists(Path.Combine(GameTest.DataFolder, f))) File.Delete(Path.Combine(GameTest.DataFolder, f));
        // The settings file is written first and the save is loaded afterwards, so the load starts
        // from the freshly created files.
        PlayerData.CreateSettingXml();
        PlayerData.LoadSaveData();
    }

    /// <summary>
    /// Reads the file again on every access, and throws if save.xml has not been written yet.
    /// </summary>
    public static string SaveXml { get { return File.ReadAllText(Path.Combine(GameTest.DataFolder, "save.xml")); } }
}
