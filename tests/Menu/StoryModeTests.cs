/*
 * Tests the story button on a new save and on one with progress 2. The first stays in Menu and
 * shows the comic at full alpha on its first page; the second loads Level0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static MenuSceneRig;

/// <summary>M3: the story button starts the intro comic on a new save, else loads Level0.</summary>
public class StoryModeTests : GameTest
{
    [Fact]
    public void NewSaveStartsTheIntroComic()
    {
        NewSave();
        PlayerData.menuInitState = 0;
        MenuSceneRig m = LoadMenu();
        FrameLoop.Step();

        Click(m.mainFirst);
        Assert.True(Playing(m.mainPanel, "Hide"));
        // Four seconds cover the main panel hiding and the comic fading in.
        FrameLoop.RunSeconds(4f);
        Assert.Equal(1f, m.comic.thisCanvasGroup.alpha);
        Assert.True(m.comic.isShow);
        Assert.Equal("A1", m.comic.comicViewText.text);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ProgressedSaveLoadsLevel0()
    {
        NewSave();
        PlayerData.LevelProgress = 2;
        SaveLoad.SetLevelProgress();
        // LoadSaveData brings the written progress into PlayerData before the menu reads it.
        PlayerData.LoadSaveData();
        bool hubLoaded = false;
        SceneManager.Register("Level0", () => hubLoaded = true);
        MenuSceneRig m = LoadMenu();
        FrameLoop.Step();

        Click(m.mainFirst);
        FrameLoop.RunSeconds(2.5f);
        Assert.True(hubLoaded);
        Assert.Equal("Level0", SceneManager.GetActiveScene().name);
    }
}
