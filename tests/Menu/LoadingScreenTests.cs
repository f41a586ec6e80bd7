/*
 * Two tests drive the loading panel with the frame loop. One registers a Level1-2 scene whose load
 * sets a flag. The other registers a Level1-3 scene whose load rebuilds a panel flagged
 * loadThisLevel. Each calls ShowUI, then steps time to see which scene becomes active and when.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static MenuSceneRig;

/// <summary>M5: the loading screen loads levelToLoad, or reloads the active scene.</summary>
public class LoadingScreenTests : GameTest
{
    [Fact]
    public void ShowLoadsTheLevelAfterTheShowAnimation()
    {
        NewSave();
        PlayerData.menuInitState = 0;
        bool loaded = false;
        SceneManager.Register("Level1-2", () => loaded = true);
        MenuSceneRig m = LoadMenu();
        FrameLoop.Step();

        m.loading.levelToLoad = "Level1-2";
        m.loading.ShowUI();
        Assert.True(Playing(m.loading, "Show") && Interactable(m.loading));
        // At 0.95 s the caption is up but nothing has loaded; 0.1 s later the load has happened,
        // so the load falls between those two points.
        FrameLoop.RunSeconds(0.95f);
        Assert.Equal("少女祈祷中...", m.loading.text.text);
        Assert.False(loaded);
        FrameLoop.RunSeconds(0.1f);
        Assert.True(loaded);
        Assert.Equal("Level1-2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LoadThisLevelReloadsTheActiveSceneInsteadOfLevelToLoad()
    {
        NewSave();
        int loads = 0;
        UI_LoadingScreenPanel panel = null;
        RegisterScenes();
        SceneManager.Register("Level1-3", () =>
        {
            loads++;
            // The panel is rebuilt on every load of Level1-3, so after the reload this variable
            // points at the newest copy.
            panel = Panel<UI_LoadingScreenPanel>(null);
            panel.text = Add<UnityEngine.UI.Text>(panel.transform, "Caption");
            panel.loadThisLevel = true;
            panel.levelToLoad = "Level1-2";
        });
        SceneManager.LoadScene("Level1-3");
        FrameLoop.Step();

        panel.ShowUI();
        FrameLoop.RunSeconds(1.1f);
        // Two loads means the first LoadScene plus the reload ShowUI started; the active scene is
        // still Level1-3, not levelToLoad.
        Assert.Equal(2, loads);
        Assert.Equal("Level1-3", SceneManager.GetActiveScene().name);
    }
}
