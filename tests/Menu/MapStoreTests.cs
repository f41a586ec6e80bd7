/*
 * Tests of the world map and the character store, built on the menu rig. OpenMap writes a save
 * with the given level progress and points, allows four characters, and opens the menu on the map
 * as after a won level. The tests click map buttons to select and re-select a level and open the
 * store's change lists through ChangeList. They then check the point text, the points spent and
 * saved on start, and the characters handed to the loaded level.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static MenuSceneRig;

/// <summary>M6: the map picks an unlocked level, the store picks characters within the points and starts it.</summary>
public class MapStoreTests : GameTest
{
    /// <summary>The menu opened on the map after a won level, as MissionSystem leaves it (level index progress - 1 selected).</summary>
    static MenuSceneRig OpenMap(int progress, float points)
    {
        NewSave();
        // Each value is set in PlayerData and then written by the matching SaveLoad call, so the
        // file and memory agree before the menu loads.
        PlayerData.LevelProgress = progress;
        SaveLoad.SetLevelProgress();
        PlayerData.Point = points;
        SaveLoad.SetPoint();
        PlayerData.allowCharacterList = new List<CharacterType> { CharacterType.MARISA, CharacterType.BYAKUREN, CharacterType.CIRNO, CharacterType.REISEN };
        // menuInitState equal to the progress opens the map with level index progress - 1
        // selected: for example, progress 3 selects buttons[2], Level1-3.
        PlayerData.menuInitState = progress;
        MenuSceneRig m = LoadMenu();
        FrameLoop.Step();
        return m;
    }

    /// <summary>Opens the change list for the main (or sub) character and returns its items by type.</summary>
    static Dictionary<CharacterType, UI_Store_Item> ChangeList(MenuSceneRig m, bool main)
    {
        Click(main ? m.store.mainChangeButton : m.store.subChangeButton);
        FrameLoop.RunSeconds(0.4f);
        // Items are keyed by character type, found by matching each item's icon sprite against the
        // store's iconMap; the template item is skipped, and ToDictionary throws if two items
        // share a type.
        return m.store.changePanelContent.GetComponentsInChildren<UI_Store_Item>()
            .Where(i => i != m.store.itemTpl)
            .ToDictionary(i => m.store.iconMap.First(c => c.sprite == i.icon.sprite).type);
    }

    [Fact]
    public void StartingSpendsThePointsAndStartsTheLevelWithTheChosenCharacters()
    {
        PlayerSystem player = null;
        MenuSceneRig m = OpenMap(3, 100);
        SceneManager.Register("Level1-3", () =>
        {
            player = LevelRig.Player();
            LevelRig.Initialization();
        });
        // buttons[2] is the level OpenMap(3, ...) already selected, so this single click opens the
        // store.
        Click(m.map.buttons[2]);
        FrameLoop.Step();
        Click(ChangeList(m, true)[CharacterType.BYAKUREN].button);
        FrameLoop.RunSeconds(0.4f);
        Click(ChangeList(m, false)[CharacterType.CIRNO].button);   // held when the store opened: free, keeps its ammo
        FrameLoop.RunSeconds(0.4f);
        // The pending 30 is BYAKUREN's price, shown in red after the 100 balance and not yet
        // deducted.
        Assert.Equal("100<color=#ff0000ff> - 30</color>", m.store.point.text);

        Click(m.store.startButton);
        // Start deducts the pending cost at once, 100 - 30 = 70, and the save file holds it before
        // the level loads.
        Assert.Equal(70f, PlayerData.Point);
        Assert.Contains("<point>70</point>", SaveXml);
        FrameLoop.RunSeconds(1.2f);
        Assert.Equal("Level1-3", SceneManager.GetActiveScene().name);
        Assert.Equal(CharacterType.BYAKUREN, player.currentChar);
        Assert.Equal(CharacterType.CIRNO, player.secondChar);
        // The bought main character starts with 40 ammo, the carried sub character with 50.
        Assert.Equal(40f, player.GetCurrCharacter().thisWeapon.CurrentAmmo);
        Assert.Equal(50f, player.GetSecondCharacter().thisWeapon.CurrentAmmo);
    }

    [Fact]
    public void APickLeftByBackIsNotChargedForAnotherLevel()
    {
        MenuSceneRig m = OpenMap(3, 100);
        Click(m.map.buttons[2]);
        FrameLoop.Step();
        Click(ChangeList(m, true)[CharacterType.BYAKUREN].button);
        FrameLoop.RunSeconds(0.4f);
        // Backing out and picking another level drops the BYAKUREN pick, so the balance shows 100
        // with nothing pending and start charges nothing.
        Click(m.store.backToMenuButton);
        // The first click selects level index 3 and the second, a repeated pick, opens its store.
        Click(m.map.buttons[3]);
        Click(m.map.buttons[3]);
        Assert.Equal("100", m.store.point.text);
        Click(m.store.startButton);
        Assert.Equal(100f, PlayerData.Point);
        Assert.Equal(CharacterType.CIRNO, PlayerData.LevelInitCh[0]);
    }

    [Fact]
    public void LakeOpensTheMapOnTheNewestLevelAndBackGivesControlBack()
    {
        NewSave();
        PlayerData.LevelProgress = 6;
        PlayerData.menuInitState = 0;
        PlayerSystem player = LevelRig.Player();
        UI_MapContent content = null;
        // Build adds a lake and a UI_MapContent wired to the rig's map, info panel and world map,
        // plus a game UI camera and canvas for the map to hide.
        MenuSceneRig m = Build(s =>
        {
            Add<TransportLake>(s.root.transform, "Lake");
            content = Panel<UI_MapContent>(s.root.transform);
            content.extraElements = s.extras;
            content.uiMap = s.map;
            content.infoPanel = s.info;
            content.canvasMap = s.worldMap.GetComponent<CanvasGroup>();
            content.backButton = Btn(s.worldMap.transform, "BackToGame");
            content.gameUiCamera = new GameObject("GameUiCamera");
            content.gameUiCanvasGroup = Add<CanvasGroup>(s.root.transform, "GameUi");
        });
        FrameLoop.Step();

        // Using the lake takes control from the player, hides the game UI camera and makes the map
        // interactable; with LevelProgress 6 the newest level is buttons[3], scene Level2-1.
        TransportLake.instance.UseLake();
        FrameLoop.RunSeconds(0.3f);
        Assert.False(player.enableControl);
        Assert.False(content.gameUiCamera.activeSelf);
        Assert.True(content.canvasMap.interactable);
        Assert.Same(m.map.buttons[3].gameObject, UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);
        Assert.Equal("Level2-1", m.loading.levelToLoad);

        // Back reverses each step: control and the camera come back and the map canvas object is
        // deactivated.
        Click(content.backButton);
        FrameLoop.RunSeconds(0.3f);
        Assert.True(player.enableControl);
        Assert.True(content.gameUiCamera.activeSelf);
        Assert.False(content.canvasMap.gameObject.activeSelf);
    }

    [Fact]
    public void LockedLevelCannotBePicked()
    {
        MenuSceneRig m = OpenMap(2, 0);
        // With progress 2, index 1 (Level1-2) is preselected and buttons[0] and buttons[3] are
        // hidden.
        Assert.Equal("Level1-2", m.loading.levelToLoad);
        Assert.False(m.map.buttons[0].gameObject.activeSelf);
        Assert.False(m.map.buttons[3].gameObject.activeSelf);

        // Clicking a hidden button changes nothing; the selection stays on index 1.
        Click(m.map.buttons[3]);
        Assert.Equal("Level1-2", m.loading.levelToLoad);
        Assert.Equal(1, m.loading.nowSelectedLevel);

        // A first click on another shown level only selects it and fills the info panel; the store
        // stays closed until a repeated pick.
        Click(m.map.buttons[2]);
        Assert.Equal("Level1-3", m.loading.levelToLoad);
        Assert.Equal("Level1-3", m.info.levelTitle.text);
        Assert.False(m.store.gameObject.activeSelf);
    }

    [Fact]
    public void StoreRefusesACharacterThePointsCannotPayFor()
    {
        MenuSceneRig m = OpenMap(3, 50);
        Click(m.map.buttons[2]);            // the level already selected: a second pick opens the store
        FrameLoop.Step();
        Assert.True(m.store.gameObject.activeSelf);
        Assert.Equal("50", m.store.point.text);

        // 50 points covers BYAKUREN at 30 but not REISEN, so REISEN is listed but not
        // interactable, and clicking it leaves the main character as CIRNO.
        var items = ChangeList(m, true);
        // Of the four allowed characters, only BYAKUREN and REISEN are offered for the main slot.
        Assert.Equal(new[] { CharacterType.BYAKUREN, CharacterType.REISEN }, items.Keys.OrderBy(t => t));
        Assert.False(items[CharacterType.REISEN].button.interactable);
        Click(items[CharacterType.REISEN].button);
        Assert.Equal(CharacterType.CIRNO, m.store.mainCh);

        Click(items[CharacterType.BYAKUREN].button);
        Assert.Equal(CharacterType.BYAKUREN, m.store.mainCh);
        Assert.Equal("50<color=#ff0000ff> - 30</color>", m.store.point.text);
    }
}
