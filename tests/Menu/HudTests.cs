/*
 * Builds a level's HUD in code and checks what it shows as the level runs: the mission, points,
 * minimap position and marks, overhead HP bars, the hit flash, shield and action bars, piece
 * pickup, the location banner, the spell cut-in and the move tutorial. Hud fills the fields with
 * the panels it builds so tests can read them, and Made finds the clone of a mark prefab by name
 * under the HUD part it lands in. MarkedUnit, Piece, SpellEffect, MissionPanel and Missions build
 * the level objects and panels the tests use. Tests that use the fields call Hud after
 * Rigs.Systems and the player. The cut-in and mission tests build only the panels they need.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HudTests : GameTest
{
    /// <summary>
    /// These fields are set by Hud and stay null in tests that do not call it.
    /// </summary>
    UI_Controller hud;
    UI_HitMask hitMask;
    UI_Resource resource;
    UI_Location location;
    UI_Notice notice;
    UI_TutorialCanvas tutorials;
    Text keyHint;

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the child's local pose instead of its world pose.
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>A level's HUD canvas (UI_Controller and its panels), the minimap picture and a
    /// mission list, built after Rigs.Systems and the player.</summary>
    void Hud(params string[] missions)
    {
        GameObject root = SettingsRig.Root("HUD");
        hud = root.AddComponent<UI_Controller>();
        hud.uiCanvasRectTransform = root.AddComponent<RectTransform>();
        // The canvas is 1600 by 900.
        hud.uiCanvasRectTransform.sizeDelta = new Vector2(1600f, 900f);
        hud.uiMissionMark = SettingsRig.Add<RectTransform>(root, "MissionMark");
        // A 600 by 600 map picture for the minimap.
        root.AddComponent<UI_DataGetter>().mapSprite = Sprite.Create(new Texture2D(600, 600), new Rect(0, 0, 600, 600), new Vector2(0.5f, 0.5f));

        hud.uiMiniMap = SettingsRig.Add<UI_MiniMap>(root, "MiniMap");
        hud.uiMiniMap.mapFrame = hud.uiMiniMap.gameObject.AddComponent<RectTransform>();
        // The minimap frame is 200 by 200.
        hud.uiMiniMap.mapFrame.sizeDelta = new Vector2(200f, 200f);
        hud.uiMiniMap.MiniMapRotate = SettingsRig.Add<RectTransform>(hud.uiMiniMap.gameObject, "Rotate");
        hud.uiMiniMap.miniMap = SettingsRig.Add<Image>(hud.uiMiniMap.MiniMapRotate.gameObject, "Map");
        hud.uiMiniMap.playerIcon = SettingsRig.Add<Image>(hud.uiMiniMap.gameObject, "PlayerIcon");

        hud.uiMission = MissionPanel(root);
        // A single zero lag makes the first mission show without waiting.
        Missions(root, missions).lag = new List<float> { 0f };
        hud.uiSpellEffect = SpellEffect(root);
        hud.uiMagicPieces = SettingsRig.Add<UI_MagicPieces>(root, "MagicPieces");
        hud.uiMagicPieces.pieceList = new List<Image>();
        hud.uiMagicPieces.animatorList = new List<Animator>();
        for (int i = 0; i < 5; i++)
        {
            Image piece = SettingsRig.Add<Image>(hud.uiMagicPieces.gameObject, "Piece" + i);
            hud.uiMagicPieces.pieceList.Add(piece);
            hud.uiMagicPieces.animatorList.Add(piece.gameObject.AddComponent<Animator>());
        }
        hud.uiPickUpNotice = SettingsRig.Add<UI_PickUpNotice>(root, "PickUpNotice");
        hud.uiPickUpNotice.rectTransform = hud.uiPickUpNotice.gameObject.AddComponent<RectTransform>();
        hud.uiPickUpNotice.uiText = SettingsRig.Text(hud.uiPickUpNotice.gameObject);
        // The pickup notice stays hidden until something can be picked up.
        hud.uiPickUpNotice.gameObject.SetActive(false);
        hud.uiMenu = SettingsRig.PauseMenu(Child(root, "UI_Menu"));

        hud.uiPlayerBars = SettingsRig.Add<UI_PlayerBars>(root, "PlayerBars");
        hud.uiPlayerBars.playerShieldSlider = SettingsRig.Add<Slider>(hud.uiPlayerBars.gameObject, "Shield");
        hud.uiPlayerBars.playerActionSlider = SettingsRig.Add<Slider>(hud.uiPlayerBars.gameObject, "Action");
        hud.uiPoint = SettingsRig.Add<UI_Point>(root, "Point");
        hud.uiPoint.pointCount = SettingsRig.Text(hud.uiPoint.gameObject, "PointCount");
        hud.uiPoint.pointAnimator = hud.uiPoint.gameObject.AddComponent<Animator>();
        hud.uiPoint.pointCountAnimator = hud.uiPoint.pointCount.gameObject.AddComponent<Animator>();
        hitMask = SettingsRig.Add<Image>(root, "HitMask").gameObject.AddComponent<UI_HitMask>();
        resource = SettingsRig.Add<UI_Resource>(root, "Resource");
        resource.pointText = SettingsRig.Text(resource.gameObject, "Point");
        resource.pieceText = SettingsRig.Text(resource.gameObject, "Piece");
        location = SettingsRig.Add<UI_Location>(root, "Location");
        location.thisCanvasGroup = location.gameObject.AddComponent<CanvasGroup>();
        // The location banner starts fully transparent.
        location.thisCanvasGroup.alpha = 0f;
        location.title = SettingsRig.Text(location.gameObject, "Title", "妖怪之山");
        location.subTitle = SettingsRig.Text(location.gameObject, "SubTitle", "Youkai Mountain");
        notice = SettingsRig.Add<UI_Notice>(root, "Notice");
        notice.rectTransform = notice.gameObject.AddComponent<RectTransform>();
        notice.uiText = SettingsRig.Text(notice.gameObject, "NoticeText", "石板上刻着字");
        notice.uiText.rectTransform.anchoredPosition = new Vector2(0f, 12f);
        // The notice text starts 48 tall. The test later expects the notice itself to be 72 tall.
        notice.uiText.rectTransform.sizeDelta = new Vector2(300f, 48f);
        keyHint = SettingsRig.Text(root, "KeyHint", "按%Action%调查");
        // UITextParse fills in %Action% with the bound key.
        keyHint.gameObject.AddComponent<UITextParse>();

        tutorials = SettingsRig.Add<UI_TutorialCanvas>(root, "TutorialCanvas");
        tutorials.Mask = Child(tutorials.gameObject, "Mask");
        tutorials.TextMask = Child(tutorials.gameObject, "TextMask");
        // The masks, pages, dialogues and tutorial page all start inactive, so any of them being
        // active later shows the tutorial switched them on.
        tutorials.Mask.SetActive(false);
        tutorials.TextMask.SetActive(false);
        UI_TutorialPage page = SettingsRig.Add<UI_TutorialPage>(tutorials.gameObject, "MoveTutorial");
        page.pageList = new List<GameObject> { Child(page.gameObject, "Page1"), Child(page.gameObject, "Page2") };
        page.pageList.ForEach(p => p.SetActive(false));
        page.DialogueType1 = Child(root, "DialogueType1");
        page.DialogueType2 = Child(root, "DialogueType2");
        page.gameObject.SetActive(false);
        tutorials.moveTutorial = page;
        root.SetActive(true);
    }

    /// <summary>A unit the HUD marks (a protected villager): minimap mark and overhead HP bar.</summary>
    static Unit MarkedUnit(Vector3 position, float maxDp)
    {
        GameObject go = SettingsRig.Root("Villager");
        go.transform.position = position;
        go.AddComponent<CapsuleCollider>();
        Unit unit = go.AddComponent<Unit>();
        // A static neutral unit, so nothing attacks it and it does not move.
        unit.unitType = UnitType.STATIC;
        unit.unitForce = UnitForce.NEUTRAL;
        // A maxDp of 0 gives the unit no shield, and its HP bar then hides the DpBar.
        unit.maxDp = maxDp;
        // Reads the attach points from the unit's object.
        unit.attachPoints = go.GetComponent<UnitAttachPoints>();
        unit.attachPoints.overhead = Child(go, "Overhead").transform;
        // The overhead point sits 2 above the unit, where the HP bar follows it.
        unit.attachPoints.overhead.localPosition = new Vector3(0f, 2f, 0f);
        UI_MiniMapMark mark = go.AddComponent<UI_MiniMapMark>();
        mark.miniMapMark = Rigs.Prefab("Mark", typeof(RectTransform));
        mark.showArrow = true;
        mark.miniMapArrow = Rigs.Prefab("Arrow", typeof(RectTransform));
        mark.showHpBar = true;
        GameObject bar = Rigs.Prefab("HpBar", typeof(RectTransform), typeof(UI_HPBar));
        mark.inGameHpBar = bar.GetComponent<UI_HPBar>();
        mark.inGameHpBar.DpBar = Child(bar, "DpBar");
        mark.inGameHpBar.Hp = Child(bar, "Hp").AddComponent<RectTransform>();
        mark.inGameHpBar.Dp = Child(mark.inGameHpBar.DpBar, "Dp").AddComponent<RectTransform>();
        go.SetActive(true);
        return unit;
    }

    /// <summary>The copy of a mark's prefab on the HUD: marks on the minimap picture, arrows on the
    /// minimap, HP bars in the mission mark area.</summary>
    RectTransform Made(string prefab)
    {
        // Mark clones sit under the minimap picture, Arrow clones under the minimap itself, and
        // every other prefab, such as HpBar, under the mission mark area.
        Transform parent = prefab == "Mark" ? hud.uiMiniMap.miniMap.transform : prefab == "Arrow" ? hud.uiMiniMap.transform : hud.uiMissionMark;
        return (RectTransform)parent.Find(prefab + "(Clone)");
    }

    /// <summary>A magic piece lying where it dropped, as a level places it.</summary>
    static PowerUp Piece(Vector3 position)
    {
        GameObject go = SettingsRig.Root("MagicPiece");
        // The piece uses the power-up layer, and its trigger collider with no gravity keeps it in
        // place.
        go.layer = Rigs.PowerUpLayer;
        go.transform.position = position;
        go.AddComponent<SphereCollider>().isTrigger = true;
        go.AddComponent<Rigidbody>().useGravity = false;
        PowerUp piece = go.AddComponent<PowerUp>();
        piece.type = PowerUpType.PIECE;
        piece.value = 1f;
        piece.pieceId = 3;
        // Zero speeds and radius stop the drop from scattering, so it stays where it was placed.
        piece.ySpeed = piece.randomYSpeed = piece.randomXZRadius = 0f;
        Child(go, "Light").AddComponent<Light>();
        go.SetActive(true);
        return piece;
    }

    [Fact]
    public void TheHudShowsWhatHappensInTheLevel()
    {
        ClearDataFolder();
        Rigs.Systems();
        PlayerData.LoadSaveData();
        // 123.7 points show as "123".
        PlayerData.Point = 123.7f;
        PlayerSystem player = Rigs.Player();
        Hud("守护村民");
        Unit villager = MarkedUnit(new Vector3(5f, 0f, 5f), 0f);
        GameObject water = SettingsRig.Root("Water");
        water.AddComponent<MeshRenderer>().material = new Material((Shader)null);
        water.AddComponent<UVScroller_water>();
        water.SetActive(true);
        FrameLoop.RunSeconds(2.5f);

        // The single mission is shown and its panel sits in place at zero.
        Assert.Equal(("守护村民", Vector2.zero), (hud.uiMission.title.text, hud.uiMission.missionObj.GetComponent<RectTransform>().anchoredPosition));
        Assert.Equal(("123", "123", "0"), (hud.uiPoint.pointCount.text, resource.pointText.text, resource.pieceText.text));
        // %Action% became an orange E.
        Assert.Equal("按<color=orange>E</color>调查", keyHint.text);
        // The notice grew to 72 tall.
        Assert.Equal(72f, notice.rectTransform.sizeDelta.y);
        // The water's texture offset scrolls at 0.05 per second on x and 0.1 on y.
        Assert.Equal(new Vector2(Time.time * 0.05f, Time.time * 0.1f), water.GetComponent<MeshRenderer>().material.GetTextureOffset("_MainTex"));

        Assert.Equal(new Vector2(100f, 100f), hud.uiMiniMap.miniMap.rectTransform.anchoredPosition);
        player.transform.position = new Vector3(10f, 0f, 0f);
        FrameLoop.Step();
        // The map picture moves 3 per world unit. The player going 10 along x shifts it from
        // (100,100) to (70,100).
        Assert.Equal(new Vector2(70f, 100f), hud.uiMiniMap.miniMap.rectTransform.anchoredPosition);
        // At the same scale, the villager at (5,0,5) is marked at (15,15).
        Assert.Equal(new Vector2(15f, 15f), Made("Mark").anchoredPosition);
        Assert.True(Made("HpBar").gameObject.activeSelf);
        // The villager has no shield, so its DpBar stays hidden.
        Assert.False(Made("HpBar").GetComponent<UI_HPBar>().DpBar.activeSelf);
        DamageSystem.UnitDamageHPTarget(null, villager, DamageType.Melee, 9f, 0f, villager.transform.position, Vector3.forward);
        FrameLoop.Step();
        // After 9 HP damage the HP bar is 80 wide.
        Assert.Equal(80f, Made("HpBar").GetComponent<UI_HPBar>().Hp.sizeDelta.x, 3);

        DamageSystem.UnitDamageHPTarget(null, player.thisUnit, DamageType.Melee, 30f, 0f, player.transform.position, Vector3.forward);
        FrameLoop.Step();
        // 30 HP damage to the player sets the hit mask's alpha to 2/3.
        Assert.Equal(2f / 3f, hitMask.GetComponent<Image>().color.a, 3);
        DamageSystem.UnitDamageTarget(null, player.thisUnit, DamageType.Melee, 35f, 0f, player.transform.position, Vector3.forward);
        player.GetComponent<PlayerActionBar>().UseDash();
        FrameLoop.Step();
        // After 35 damage the shield bar reads 0.5.
        Assert.Equal(0.5f, hud.uiPlayerBars.playerShieldSlider.value, 3);
        // The action slider mirrors the action bar, and the dash has lowered it.
        Assert.Equal(player.GetComponent<PlayerActionBar>().actionValuePercent, hud.uiPlayerBars.playerActionSlider.value, 3);
        Assert.True(hud.uiPlayerBars.playerActionSlider.value < 1f);

        Piece(player.transform.position);
        FrameLoop.Step();
        // The notice asks for E to pick up the piece under the player.
        Assert.Equal("按下<color=orange>E</color>拾取", hud.uiPickUpNotice.uiText.text);
        Input.SetKey(KeyCode.E, true);
        FrameLoop.Run(2);
        Input.SetKey(KeyCode.E, false);
        // Picking up the piece shakes the first of the five piece icons.
        Assert.True(hud.uiMagicPieces.animatorList[0].GetCurrentAnimatorStateInfo(0).IsName("PieceShake"));
        Assert.False(hud.uiPickUpNotice.gameObject.activeSelf);
        PlayerRig.Item(PowerUpType.POINT, 5f, player.transform.position);
        FrameLoop.RunSeconds(1.2f);
        // 123.7 plus 5 is 128.7, shown as "128".
        Assert.Equal("128", hud.uiPoint.pointCount.text);

        location.ShowLocation();
        FrameLoop.RunSeconds(0.5f);
        // The banner is fully shown after 0.5 s with its title at x 0, then fades back out by 2.9
        // s.
        Assert.Equal((1f, 0f), (location.thisCanvasGroup.alpha, location.title.rectTransform.anchoredPosition.x));
        FrameLoop.RunSeconds(2.4f);
        Assert.Equal(0f, location.thisCanvasGroup.alpha);

        hud.uiSpellEffect.CutIn(null, "冻符「Perfect Freeze」");
        // A cut-in slows time to 0.1 at once and restores 1 within 0.55 s. Its frame then leaves
        // to (-600,-200).
        Assert.Equal(0.1f, Time.timeScale);
        FrameLoop.RunSeconds(0.55f);
        Assert.Equal(1f, Time.timeScale);
        FrameLoop.RunSeconds(0.3f);
        Assert.Equal(new Vector2(-600f, -200f), hud.uiSpellEffect.cutInFrame.anchoredPosition);

        tutorials.SetMoveTutorialCanvas();
        FrameLoop.Step();
        // The tutorial stops time and takes control away from the player.
        Assert.Equal((0f, false), (Time.timeScale, player.enableControl));
        Assert.True(tutorials.Mask.activeSelf && tutorials.moveTutorial.pageList[0].activeSelf && !tutorials.moveTutorial.DialogueType1.activeSelf);
        // Two clicks go through both pages and close the tutorial, giving time and control back.
        for (int i = 0; i < 2; i++)
        {
            Input.SetMouseButton(0, true);
            FrameLoop.Step();
            Input.SetMouseButton(0, false);
            FrameLoop.Step();
        }
        Assert.Equal((1f, true), (Time.timeScale, player.enableControl));
        Assert.False(tutorials.Mask.activeSelf || tutorials.moveTutorial.gameObject.activeSelf);
    }

    static UI_SpellEffect SpellEffect(GameObject root)
    {
        UI_SpellEffect spell = SettingsRig.Add<UI_SpellEffect>(root, "SpellEffect");
        spell.cutInFrame = SettingsRig.Add<RectTransform>(spell.gameObject, "CutInFrame");
        spell.cutIn = SettingsRig.Add<Image>(spell.cutInFrame.gameObject, "CutIn");
        spell.spellText = SettingsRig.Text(spell.gameObject, "SpellName");
        spell.cutInObject = SettingsRig.Add<Image>(spell.gameObject, "Back");
        spell.gameObject.SetActive(false);
        return spell;
    }

    static UI_Mission MissionPanel(GameObject root)
    {
        UI_Mission panel = SettingsRig.Add<UI_Mission>(root, "UI_Mission");
        panel.missionObj = SettingsRig.Add<RectTransform>(panel.gameObject, "MissionObj").gameObject;
        panel.title = SettingsRig.Text(panel.missionObj, "Title");
        panel.missionText = SettingsRig.Text(panel.missionObj, "Message");
        panel.extraText = SettingsRig.Text(panel.missionObj, "Extra");
        return panel;
    }

    static MissionSystem Missions(GameObject root, params string[] names)
    {
        MissionSystem system = root.AddComponent<MissionSystem>();
        system.missionList = new List<Mission>();
        system.lag = new List<float> { 0.5f, 1f };
        foreach (string name in names)
        {
            Mission m = SettingsRig.Add<Mission>(root, name);
            m.missionName = name;
            m.message = name + " message";
            system.missionList.Add(m);
        }
        return system;
    }

    [Fact]
    public void AMarkBeyond20UnitsTurnsIntoAnArrowTowardItsSide()
    {
        Rigs.Systems();
        Rigs.Player();
        Hud();
        Unit villager = MarkedUnit(new Vector3(30f, 0f, 0f), 70f);
        FrameLoop.Step();
        Assert.False(Made("Mark").gameObject.activeSelf || Made("HpBar").gameObject.activeSelf);
        Assert.True(Made("Arrow").gameObject.activeSelf);
        // Past 20 units the villager at +30 on x shows only an arrow, turned to 270. At -30 the
        // arrow turns to 90.
        Assert.Equal(270f, Made("Arrow").localEulerAngles.z, 3);

        villager.transform.position = new Vector3(-30f, 0f, 0f);
        FrameLoop.Step();
        Assert.Equal(90f, Made("Arrow").localEulerAngles.z, 3);

        villager.transform.position = new Vector3(0f, 0f, 19f);
        FrameLoop.Step();
        // At 19 units the mark returns, and with maxDp 70 the HP bar shows its DpBar.
        Assert.True(Made("Mark").gameObject.activeSelf && Made("HpBar").GetComponent<UI_HPBar>().DpBar.activeSelf);
        Assert.False(Made("Arrow").gameObject.activeSelf);
    }

    [Fact]
    public void ATutorialPageOpensOnlyWhileTheLevelRunsAndDoesNotTurnWhileThePauseMenuIsOpen()
    {
        Rigs.Systems();
        PlayerSystem player = Rigs.Player();
        Hud("Mission");
        FrameLoop.Step();
        // While the game state is Pause, the tutorial does not open and time keeps running.
        MissionSystem.instance().gameState = GameState.Pause;
        tutorials.SetMoveTutorialCanvas();
        Assert.False(tutorials.moveTutorial.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        MissionSystem.instance().gameState = GameState.RUN;
        tutorials.SetMoveTutorialCanvas();
        // With the pause menu open, a click leaves the tutorial on its first page and control
        // stays off.
        hud.uiMenu.menuButton.onClick.Invoke();
        Input.SetMouseButton(0, true);
        FrameLoop.Step();
        Assert.True(tutorials.moveTutorial.pageList[0].activeSelf);
        Assert.False(player.enableControl);
    }

    [Fact]
    public void ASecondCutInRestartsTheSlowMotionAndThePortrait()
    {
        GameObject root = SettingsRig.Root("HUD");
        UI_SpellEffect spell = SpellEffect(root);
        root.SetActive(true);
        FrameLoop.Step();

        spell.CutIn(null, "冻符「Perfect Freeze」");
        // The second cut-in comes 0.35 s into the first.
        FrameLoop.RunSeconds(0.35f);
        spell.CutIn(null, "红符「红色不夜城」");
        FrameLoop.RunSeconds(0.25f);
        // 0.6 s after the first cut-in, past its 0.55 s, time is still slowed, so the second
        // cut-in restarted both the slow motion and the portrait.
        Assert.Equal(0.1f, Time.timeScale);
        Assert.Equal(Vector2.zero, spell.cutInFrame.anchoredPosition);
        Assert.Equal(1f, spell.cutIn.color.a);
        FrameLoop.RunSeconds(0.3f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("红符「红色不夜城」", spell.spellText.text);
        FrameLoop.RunSeconds(4f);
        // After 4 s the portrait has left and faded, and the spell name sits at (625,0).
        Assert.Equal((new Vector2(-600f, -200f), 0f), (spell.cutInFrame.anchoredPosition, spell.cutIn.color.a));
        Assert.Equal(new Vector2(625f, 0f), spell.spellText.rectTransform.anchoredPosition);
    }

    [Fact]
    public void TheMissionPanelFlashesOutTheDoneMissionBringsInTheNextAfterItsLagAndParksOnAWin()
    {
        SettingsRig.Inputs();
        GameObject root = SettingsRig.Root("Level");
        root.AddComponent<UnitManger>();
        // Missions sets the lags to 0.5 and 1.
        MissionSystem missions = Missions(root, "Mission 1", "Mission 2");
        UI_Mission panel = MissionPanel(root);
        root.SetActive(true);
        // After 3.2 s the first mission is in place at zero.
        FrameLoop.RunSeconds(3.2f);
        Assert.Equal("Mission 1", panel.title.text);
        Assert.Equal(Vector2.zero, panel.missionObj.GetComponent<RectTransform>().anchoredPosition);

        missions.NextMission();
        FrameLoop.RunSeconds(1.2f);
        // 1.2 s after a mission is done, the panel still shows it.
        Assert.Equal("Mission 1", panel.title.text);
        FrameLoop.RunSeconds(0.8f);
        // By 2 s the panel has flashed out to (250,0), still showing the finished mission.
        Assert.Equal(new Vector2(250f, 0f), panel.missionObj.GetComponent<RectTransform>().anchoredPosition);
        Assert.Equal("Mission 1", panel.title.text);
        FrameLoop.RunSeconds(1.5f);
        // By 3.5 s the second mission has come in with its message, back at zero.
        Assert.Equal(("Mission 2", "Mission 2 message"), (panel.title.text, panel.missionText.text));
        Assert.Equal(Vector2.zero, panel.missionObj.GetComponent<RectTransform>().anchoredPosition);

        missions.NextMission();
        FrameLoop.RunSeconds(5f);
        // Finishing the last mission wins the level, and the panel stays parked at (250,0).
        Assert.Equal(GameState.WIN, missions.gameState);
        Assert.Equal(new Vector2(250f, 0f), panel.missionObj.GetComponent<RectTransform>().anchoredPosition);
    }
}
