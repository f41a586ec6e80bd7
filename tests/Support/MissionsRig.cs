/*
 * Builds the mission system, missions, trigger places, dialogue, HUD, tutorial canvas and light
 * walls that the mission, level and dialogue tests share. Objects whose Awake needs wired fields
 * are created through Inactive, filled in, and then activated. The mission system and the missions
 * are instead created active, so their order of creation is their order of waking. Ui adds a
 * RectTransform to each HUD child, and Tutorials uses reflection to give every page field of
 * UI_TutorialCanvas its own page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene pieces the mission, level and dialogue tests share: the mission system with its list, the
/// third dialogue UI and a SetDialogue with its lines, built as a scene holds them.
/// </summary>
public static class MissionsRig
{
    /// <summary>An inactive object, so fields can be set before Awake as the inspector would.</summary>
    public static GameObject Inactive(string name)
    {
        // A new GameObject starts active, so it is switched off before any component is added.
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    public static MissionSystem Missions(params Mission[] missions)
    {
        // The list copies the given missions in order, and with no arguments it is empty.
        MissionSystem system = MissionSystemObject();
        system.missionList = new List<Mission>(missions);
        return system;
    }

    /// <summary>The mission system must wake before the missions, which look it up in Awake.</summary>
    public static MissionSystem MissionSystemObject()
    {
        // Created active, so it wakes at once, before any mission made later through Mission<T>.
        return new GameObject("MissionSystem").AddComponent<MissionSystem>();
    }

    public static T Mission<T>(string name) where T : Mission
    {
        // The object is active, so the mission wakes as it is added. Call this after
        // MissionSystemObject.
        return new GameObject(name).AddComponent<T>();
    }

    /// <summary>A trigger volume as missions and levels mark places: hidden box, trigger collider.</summary>
    public static GameObject Place(string name, Vector3 position, float size = 3)
    {
        // The trigger is a cube with sides of size, centred on position, so the default size gives
        // 3 x 3 x 3.
        GameObject go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent<MeshRenderer>();
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(size, size, size);
        box.isTrigger = true;
        return go;
    }

    /// <summary>A unit or item the missions follow carries a minimap mark with its mark prefab.</summary>
    public static UI_MiniMapMark Marked(GameObject target)
    {
        UI_MiniMapMark mark = target.AddComponent<UI_MiniMapMark>();
        // The mark's prefab is built by Rigs.Prefab with a RectTransform, so the minimap can place
        // it as UI.
        mark.miniMapMark = Rigs.Prefab("MiniMapMark", typeof(RectTransform));
        return mark;
    }

    public static SetDialogue Dialogue(GameObject owner, params string[] contents)
    {
        SetDialogue dialogue = owner.AddComponent<SetDialogue>();
        for (int i = 0; i < contents.Length; i++)
        {
            // Speakers are named Speaker0, Speaker1 and so on, and even indexes go on the left.
            // Three contents therefore run left, right, left.
            dialogue.lines.Add(new SetDialogue.Line { name = "Speaker" + i, content = contents[i], isLeft = i % 2 == 0 });
        }
        return dialogue;
    }

    public static DialogueType3 DialogueUi()
    {
        // Inactive until both sides and the shared "Both" group are set, so DialogueType3 wakes
        // with every field filled.
        GameObject go = Inactive("DialogueCanvas");
        DialogueType3 ui = go.AddComponent<DialogueType3>();
        ui.left = Side(go.transform, "Left");
        ui.right = Side(go.transform, "Right");
        GameObject both = new GameObject("Both");
        both.transform.SetParent(go.transform, false);
        ui.both = new DialogueType3UIBoth
        {
            group = both.AddComponent<CanvasGroup>(),
            textLeft = Ui<Text>(both.transform, "TextLeft"),
            textRight = Ui<Text>(both.transform, "TextRight"),
        };
        go.SetActive(true);
        return ui;
    }

    static DialogueType3UIComponent Side(Transform parent, string name)
    {
        GameObject side = new GameObject(name);
        side.transform.SetParent(parent, false);
        Image image = Ui<Image>(side.transform, "Character");
        // The character portrait is sized 256 x 512.
        image.rectTransform.sizeDelta = new Vector2(256, 512);
        return new DialogueType3UIComponent
        {
            group = side.AddComponent<CanvasGroup>(),
            characterImage = image,
            nameGroup = Ui<CanvasGroup>(side.transform, "NameGroup"),
            name = Ui<Text>(side.transform, "Name"),
            contentGroup = Ui<CanvasGroup>(side.transform, "ContentGroup"),
            content = Ui<Text>(side.transform, "Content"),
        };
    }

    static T Ui<T>(Transform parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        // The RectTransform is added before parenting, so the child is a UI element when SetParent
        // keeps its local layout.
        go.AddComponent<RectTransform>();
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The level HUD the level scripts and missions reach through UI_Controller.instance: the
    /// panels they show and hide, the pick-up prompt, minimap, report and black mask.
    /// </summary>
    public static UI_Controller Hud()
    {
        // The HUD stays inactive until every panel is wired, and its root is 1600 x 900.
        GameObject canvas = Inactive("HUD");
        RectTransform root = canvas.AddComponent<RectTransform>();
        root.sizeDelta = new Vector2(1600, 900);
        UI_Controller ui = canvas.AddComponent<UI_Controller>();
        ui.uiCanvasRectTransform = root;
        ui.uiMissionMark = Ui<RectTransform>(root, "MissionMark");

        ui.uiPickUpNotice = Ui<UI_PickUpNotice>(root, "PickUpNotice");
        ui.uiPickUpNotice.rectTransform = ui.uiPickUpNotice.GetComponent<RectTransform>();
        ui.uiPickUpNotice.uiText = Ui<Text>(ui.uiPickUpNotice.transform, "Text");

        // A separate object outside the HUD that supplies a 64 x 64 map sprite, created active and
        // before the minimap panel.
        new GameObject("DataGetter").AddComponent<UI_DataGetter>().mapSprite = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), Vector2.zero);
        ui.uiMiniMap = Ui<UI_MiniMap>(root, "MiniMap");
        ui.uiMiniMap.mapFrame = ui.uiMiniMap.GetComponent<RectTransform>();
        ui.uiMiniMap.MiniMapRotate = Ui<RectTransform>(ui.uiMiniMap.transform, "Rotate");
        ui.uiMiniMap.miniMap = Ui<Image>(ui.uiMiniMap.MiniMapRotate, "Map");
        ui.uiMiniMap.playerIcon = Ui<Image>(ui.uiMiniMap.transform, "PlayerIcon");

        ui.uiChar = Ui<UI_Char>(root, "Char");
        ui.uiChar.gameObject.AddComponent<CanvasGroup>();
        ui.uiChar.secondIcon = Ui<Image>(ui.uiChar.transform, "SecondIcon");
        ui.uiChar.secondCountText = Ui<Text>(ui.uiChar.transform, "SecondCount");
        ui.uiBomb = Ui<UI_Bomb>(root, "Bomb");
        ui.uiBomb.gameObject.AddComponent<CanvasGroup>();
        ui.uiBomb.bombCount = Ui<Text>(ui.uiBomb.transform, "Count");
        ui.uiMagicPieces = Ui<UI_MagicPieces>(root, "MagicPieces");
        ui.uiMagicPieces.gameObject.AddComponent<CanvasGroup>();
        ui.uiPlayerBars = Ui<UI_PlayerBars>(root, "PlayerBars");
        ui.uiPlayerBars.gameObject.AddComponent<CanvasGroup>();
        ui.uiPlayerBars.playerShieldSlider = Ui<Slider>(ui.uiPlayerBars.transform, "Shield");
        ui.uiPlayerBars.playerActionSlider = Ui<Slider>(ui.uiPlayerBars.transform, "Action");
        ui.uiPoint = Ui<UI_Point>(root, "Point");
        ui.uiPoint.pointCount = Ui<Text>(ui.uiPoint.transform, "Count");
        ui.uiPoint.pointAnimator = Ui<Animator>(ui.uiPoint.transform, "Icon");
        ui.uiPoint.pointCountAnimator = ui.uiPoint.pointCount.gameObject.AddComponent<Animator>();

        ui.uiMission = Ui<UI_Mission>(root, "Mission");
        ui.uiMission.missionObj = Ui<RectTransform>(ui.uiMission.transform, "Panel").gameObject;
        ui.uiMission.title = Ui<Text>(ui.uiMission.missionObj.transform, "Title");
        ui.uiMission.missionText = Ui<Text>(ui.uiMission.missionObj.transform, "Text");
        ui.uiMission.extraText = Ui<Text>(ui.uiMission.missionObj.transform, "Extra");

        ui.uiReport = Ui<UI_Report>(root, "Report");
        ui.uiReport.gameObject.AddComponent<CanvasGroup>();
        ui.uiReport.clearObj = Ui<RectTransform>(ui.uiReport.transform, "Clear").gameObject;
        ui.uiReport.failObj = Ui<RectTransform>(ui.uiReport.transform, "Fail").gameObject;
        ui.uiMenu = Ui<UI_Menu>(root, "Menu");
        UI_Menu menu = ui.uiMenu;
        menu.menuButton = Ui<Button>(menu.transform, "MenuButton");
        menu.areaObj = Ui<RectTransform>(menu.transform, "Area").gameObject;
        // The menu area starts hidden, as the closed pause menu.
        menu.areaObj.SetActive(false);
        menu.menuArea = menu.areaObj.AddComponent<CanvasGroup>();
        menu.resumeButton = Ui<Button>(menu.areaObj.transform, "Resume");
        menu.settingButton = Ui<Button>(menu.areaObj.transform, "Setting");
        menu.restartButton = Ui<Button>(menu.areaObj.transform, "Restart");
        menu.missionButton = Ui<Button>(menu.areaObj.transform, "Mission");
        menu.exitButton = Ui<Button>(menu.areaObj.transform, "Exit");
        menu.exitMask = Ui<RectTransform>(menu.transform, "ExitMask").gameObject;
        menu.exitPanel = Ui<RectTransform>(menu.transform, "ExitPanel");
        menu.exitYesButton = Ui<Button>(menu.exitPanel, "Yes");
        menu.exitNoButton = Ui<Button>(menu.exitPanel, "No");
        menu.confirmContent = Ui<Text>(menu.exitPanel, "Confirm");

        ui.uiBlackMask = Ui<UI_BlackMask>(root, "BlackMask");
        ui.uiBlackMask.gameObject.AddComponent<CanvasGroup>();
        // Switching the canvas on wakes UI_Controller and all of its panels together.
        canvas.SetActive(true);
        return ui;
    }

    /// <summary>The level's tutorial canvas: every page one sheet, closed until a level opens it.</summary>
    public static UI_TutorialCanvas Tutorials()
    {
        // Inactive so that the masks, dialogue objects and pages are assigned before
        // UI_TutorialCanvas wakes.
        GameObject go = Inactive("TutorialCanvas");
        go.AddComponent<RectTransform>();
        UI_TutorialCanvas canvas = go.AddComponent<UI_TutorialCanvas>();
        canvas.Mask = Ui<RectTransform>(go.transform, "Mask").gameObject;
        canvas.TextMask = Ui<RectTransform>(go.transform, "TextMask").gameObject;
        canvas.Mask.SetActive(false);
        canvas.TextMask.SetActive(false);
        GameObject type1 = Ui<RectTransform>(go.transform, "DialogueType1").gameObject;
        GameObject type2 = Ui<RectTransform>(go.transform, "DialogueType2").gameObject;
        // Each public field of type UI_TutorialPage gets a page object named after that field,
        // holding one hidden sheet and sharing the same two dialogue objects. Fields of any other
        // type are skipped.
        foreach (var field in typeof(UI_TutorialCanvas).GetFields())
        {
            if (field.FieldType != typeof(UI_TutorialPage)) continue;
            UI_TutorialPage page = Ui<UI_TutorialPage>(go.transform, field.Name);
            page.pageList.Add(Ui<RectTransform>(page.transform, "Sheet").gameObject);
            page.pageList[0].SetActive(false);
            page.DialogueType1 = type1;
            page.DialogueType2 = type2;
            // Pages stay inactive after the canvas is switched on, so each one is closed until a
            // level opens it.
            page.gameObject.SetActive(false);
            field.SetValue(canvas, page);
        }
        go.SetActive(true);
        return canvas;
    }

    /// <summary>A light wall across the z axis at z, 10 wide, as a level places it.</summary>
    public static MagicWall Wall(float z, bool activeWhenStart = true)
    {
        GameObject go = Inactive("MagicWall");
        go.transform.position = new Vector3(0, 1, z);
        // The collider spans 10 along x, 3 in height and 1 along z, centred one unit above the
        // ground at the given z.
        go.AddComponent<BoxCollider>().size = new Vector3(10, 3, 1);
        go.AddComponent<NavMeshObstacle>();
        MagicWall wall = go.AddComponent<MagicWall>();
        wall.thisParticleSystem = go.AddComponent<ParticleSystem>();
        wall.knockSound = go.AddComponent<AudioSource>();
        // Knock-off is always enabled, and only activeWhenStart is up to the caller.
        wall.enableKnockOff = true;
        wall.activeWhenStart = activeWhenStart;
        // Activating last lets MagicWall wake with its particle system, sound and flags already
        // set.
        go.SetActive(true);
        return wall;
    }
}
