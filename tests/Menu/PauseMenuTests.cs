/*
 * Two pause-menu tests. The first registers Menu, Level0 and Level1-1 scenes; each level load
 * rebuilds a pause menu through Level and records the scene name in loads. It then drives every
 * menu choice through Choose, which opens the confirm dialog and answers yes or no. The second
 * builds a level with a survival mission, a player and an enemy, and checks that the open menu
 * freezes movement and the mission timer until Resume.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PauseMenuTests : GameTest
{
    UI_Menu menu;
    readonly List<string> loads = new List<string>();

    /// <summary>A level's pause menu with its confirm dialog.</summary>
    void Level()
    {
        // Recording the active scene name on each load gives the order of loads checked at the
        // end.
        loads.Add(SceneManager.GetActiveScene().name);
        // Each load makes a fresh EventSystem and menu, and menu is reassigned to the newest one.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        GameObject root = SettingsRig.Root("UI_Menu");
        menu = SettingsRig.PauseMenu(root);
        root.SetActive(true);
    }

    void Choose(Button choice, string confirm, bool yes)
    {
        choice.onClick.Invoke();
        FrameLoop.RunSeconds(0.3f);
        // The confirm text wraps the given action label between a fixed prefix and suffix.
        Assert.Equal("确定要" + confirm + "吗？", menu.confirmContent.text);
        Assert.True(menu.exitPanel.gameObject.activeSelf);
        Assert.False(menu.menuArea.interactable);
        (yes ? menu.exitYesButton : menu.exitNoButton).onClick.Invoke();
        FrameLoop.RunSeconds(0.3f);
    }

    [Fact]
    public void EachChoiceAsksForConfirmationThenReloadsGoesToTheFortressOrToTheMenu()
    {
        SceneManager.buildScenes = new List<string> { "Menu", "Level0", "Level1-1" };
        SceneManager.Register("Menu", () => loads.Add("Menu"));
        SceneManager.Register("Level0", Level);
        SceneManager.Register("Level1-1", Level);
        SceneManager.LoadScene("Level1-1");
        FrameLoop.Step();

        menu.menuButton.onClick.Invoke();
        Assert.True(menu.areaObj.activeSelf);
        // Answering no closes the dialog and restores the menu area without loading anything, so
        // loads still holds only the first Level1-1.
        Choose(menu.restartButton, "重新游戏", yes: false);
        Assert.False(menu.exitPanel.gameObject.activeSelf);
        Assert.True(menu.menuArea.interactable);
        Assert.Equal(new[] { "Level1-1" }, loads);

        UI_Menu first = menu;
        // Time is stopped by hand so the restart can be seen to set timeScale back to 1.
        Time.timeScale = 0f;
        Choose(menu.restartButton, "重新游戏", yes: true);
        // The reload destroys the old menu, and a destroyed UnityEngine.Object converts to false.
        Assert.False(first);
        Assert.Equal(1f, Time.timeScale);
        Choose(menu.missionButton, "传送回要塞", yes: true);
        Choose(menu.exitButton, "回到主菜单", yes: true);
        // Restart reloads Level1-1, the mission choice loads Level0 and exit loads Menu.
        Assert.Equal(new[] { "Level1-1", "Level1-1", "Level0", "Menu" }, loads);
    }

    /// <summary>The open menu stops game time: a walking creep and the mission timer stand still
    /// until Resume.</summary>
    [Fact]
    public void OpenMenuPausesTheGameUntilResume()
    {
        Rigs.Systems();
        Mission_Survival survive = MissionsRig.Mission<Mission_Survival>("Survival");
        survive.survivalTimer = 100;
        MissionSystem system = MissionsRig.Missions(survive);
        UI_Menu hudMenu = MissionsRig.Hud().uiMenu;
        Rigs.Player();
        AIAgent creep = Rigs.Enemy(new Vector3(20f, 0f, 0f));
        FrameLoop.Step();
        // Half a second of forced walking toward +z puts the enemy in motion before the pause.
        creep.IssueCommand(AiCommand.ForcedMove, new Vector3(20f, 0f, 40f));
        FrameLoop.RunSeconds(0.5f);

        hudMenu.menuButton.onClick.Invoke();
        Vector3 at = creep.transform.position;
        float timer = system.gameTimer;
        FrameLoop.RunSeconds(1f);
        Assert.Equal(at, creep.transform.position);
        Assert.Equal(timer, system.gameTimer);

        hudMenu.resumeButton.onClick.Invoke();
        FrameLoop.RunSeconds(1f);
        Assert.False(hudMenu.areaObj.activeSelf);
        // After Resume, one second moves it more than 1 unit along z and advances the timer by
        // more than 0.9 s.
        Assert.True(creep.transform.position.z > at.z + 1f);
        Assert.True(system.gameTimer > timer + 0.9f);
    }
}
