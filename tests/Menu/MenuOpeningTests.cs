/*
 * Tests that play a minimal level to its end and check where the menu opens. Level builds an
 * inactive root with a MissionSystem and an end report, and activates it once wired. PlayToMenu
 * registers the scenes, ends the level and runs the frame loop until the menu is active. Each test
 * then checks the panels' animations, the selected map button and the level progress the win or
 * loss saved.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using static MenuSceneRig;

/// <summary>M2: the menu opens where the last level's end left PlayerData.menuInitState.</summary>
public class MenuOpeningTests : GameTest
{
    /// <summary>A level scene: its MissionSystem with the stage numbers and the end report that loads the menu.</summary>
    static MissionSystem Level(int current, int next, bool withObjective)
    {
        GameObject root = new GameObject("Level");
        // The root stays inactive while fields are set, so its components wake only after
        // currentLevel, nextLevel and missionList hold their values.
        root.SetActive(false);
        Add<UnitManger>(root.transform, "UnitManager");
        UI_Controller ui = Add<UI_Controller>(root.transform, "UI");
        ui.uiBlackMask = Add<CanvasGroup>(root.transform, "BlackMask").gameObject.AddComponent<UI_BlackMask>();
        ui.uiReport = Add<CanvasGroup>(root.transform, "Report").gameObject.AddComponent<UI_Report>();
        ui.uiReport.clearObj = new GameObject("Clear");
        ui.uiReport.failObj = new GameObject("Fail");
        MissionSystem ms = Add<MissionSystem>(root.transform, "MissionSystem");
        ms.currentLevel = current;
        ms.nextLevel = next;
        ms.missionList = new List<Mission>();
        // PlayToMenu builds an objective only when it has an end action; the win tests pass null
        // and so run a level with an empty mission list.
        if (withObjective) ms.missionList.Add(Add<Mission>(root.transform, "Objective"));
        root.SetActive(true);
        return ms;
    }

    static MenuSceneRig PlayToMenu(System.Action<MissionSystem> end, int current, int next)
    {
        MenuSceneRig menu = null;
        // The callback captures the rig built when the menu scene loads.
        RegisterScenes(m => menu = m);
        MissionSystem ms = Level(current, next, end != null);
        FrameLoop.Step();
        if (end != null) end(ms);
        FrameLoop.RunSeconds(6f);   // report waits 1 s, shows 3 s, fades 1 s, then loads build index 0
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        return menu;
    }

    [Fact]
    public void WinningOpensTheMapOnTheNextLevel()
    {
        NewSave();
        // Winning level 1 with next 2 raises progress to 2 and opens the map on buttons[1],
        // Level1-2.
        MenuSceneRig m = PlayToMenu(null, 1, 2);
        Assert.True(Playing(m.worldMap, "Intro") && Interactable(m.worldMap));
        Assert.True(Playing(m.mainPanel, "Hide") && Playing(m.logo, "LogoToLeft"));
        Assert.Same(m.map.buttons[1].gameObject, EventSystem.current.currentSelectedGameObject);
        Assert.Equal("Level1-2", m.loading.levelToLoad);
        Assert.Equal(1, m.loading.nowSelectedLevel);
        Assert.Equal(2, PlayerData.LevelProgress);
        Assert.Contains("levelProgress=\"2\"", SaveXml);
    }

    [Fact]
    public void LosingOpensTheMapOnTheLevelLostAndSavesNoProgress()
    {
        NewSave();
        // Losing level 2 keeps progress at 1 and still selects index 1, Level1-2.
        MenuSceneRig m = PlayToMenu(ms => ms.SwitchGameState(GameState.LOSE), 2, 3);
        Assert.True(Playing(m.worldMap, "Intro"));
        Assert.Same(m.map.buttons[1].gameObject, EventSystem.current.currentSelectedGameObject);
        Assert.Equal("Level1-2", m.loading.levelToLoad);
        Assert.Equal(1, PlayerData.LevelProgress);
        Assert.Contains("levelProgress=\"1\"", SaveXml);
    }

    [Fact]
    public void WinningTheLastLevelOpensTheEndingCredits()
    {
        NewSave();
        // A nextLevel of -1 opens the credits instead of the map.
        MenuSceneRig m = PlayToMenu(null, 5, -1);
        Assert.True(Playing(m.credits, "Show") && Interactable(m.credits));
        Assert.True(m.credits.creditAnimator.GetCurrentAnimatorStateInfo(0).IsName("CreditRoll"));
        Assert.True(Playing(m.mainPanel, "Hide") && Playing(m.extras, "Hide") && Playing(m.logo, "LogoToLeft"));
        Assert.False(Interactable(m.worldMap));
    }
}
