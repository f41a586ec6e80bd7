/*
 * Plays the menu's intro comic, whose captions are A1 and A2 on the first page and B1 on the
 * second. Fire presses and releases the mouse button over two frames. OpenComic loads the menu,
 * shows the comic and waits three seconds for the first page and caption. The tests advance the
 * comic by Fire or by idle time and check the caption, the page sprite and the Level1-1 load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static MenuSceneRig;

/// <summary>M4: the intro comic's pages and typed captions, advanced by Fire or by time, then Level1-1.</summary>
public class IntroComicTests : GameTest
{
    static void Fire()
    {
        Input.SetMouseButton(0, true);
        FrameLoop.Step();
        Input.SetMouseButton(0, false);
        FrameLoop.Step();
    }

    static MenuSceneRig OpenComic()
    {
        NewSave();
        PlayerData.menuInitState = 0;
        MenuSceneRig m = LoadMenu();
        FrameLoop.Step();
        m.comic.ShowUI();
        FrameLoop.RunSeconds(3f);
        Assert.Same(m.pages[0], m.comic.comicView.sprite);
        Assert.Equal("A1", m.comic.comicViewText.text);
        return m;
    }

    [Fact]
    public void FireTurnsCaptionsAndPagesThenLoadsLevel1_1()
    {
        bool loaded = false;
        MenuSceneRig m = OpenComic();
        SceneManager.Register("Level1-1", () => loaded = true);

        // Fire on a finished caption starts typing the next one, so A2 is not yet complete right
        // after the press.
        Fire();
        Assert.NotEqual("A2", m.comic.comicViewText.text);   // typed over half a second
        FrameLoop.RunSeconds(0.6f);
        Assert.Equal("A2", m.comic.comicViewText.text);

        // Fire on the page's last caption turns the page; one second covers the fade.
        Fire();
        FrameLoop.RunSeconds(1f);
        Assert.Same(m.pages[1], m.comic.comicView.sprite);
        Assert.Equal("B1", m.comic.comicViewText.text);

        // Fire on the last caption of the last page hands Level1-1 to the loading screen, which
        // switches scenes after its own delay.
        Fire();
        FrameLoop.RunSeconds(0.3f);
        Assert.Equal("Level1-1", m.loading.levelToLoad);
        FrameLoop.RunSeconds(1.2f);
        Assert.True(loaded);
        Assert.Equal("Level1-1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ASecondFireDuringThePageFadeSkipsNoCaption()
    {
        MenuSceneRig m = OpenComic();
        Fire();
        FrameLoop.RunSeconds(0.6f);
        Fire();
        Fire();
        FrameLoop.RunSeconds(1f);
        Assert.Same(m.pages[1], m.comic.comicView.sprite);
        Assert.Equal("B1", m.comic.comicViewText.text);
    }

    [Fact]
    public void WithoutInputTheComicMovesOnAfterOverTime()
    {
        MenuSceneRig m = OpenComic();
        // With the 3 s spent in OpenComic, this runs overTime seconds in all with no input, and A1
        // must still show. The next 3 s let the comic advance and finish typing A2.
        FrameLoop.RunSeconds(m.comic.overTime - 3f);
        Assert.Equal("A1", m.comic.comicViewText.text);
        FrameLoop.RunSeconds(3f);
        Assert.Equal("A2", m.comic.comicViewText.text);
    }
}
