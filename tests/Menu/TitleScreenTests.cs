/*
 * Checks the title screen's panel swaps on a fresh save. Credits open from the title and close
 * back to it, and backing out of a map opened with menuInitState 2 returns to the title.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static MenuSceneRig;

/// <summary>M1: the title screen's panels swap through their buttons.</summary>
public class TitleScreenTests : GameTest
{
    [Fact]
    public void CreditButtonOpensTheCreditsAndBackReturnsToTheTitle()
    {
        NewSave();
        PlayerData.menuInitState = 0;
        MenuSceneRig m = LoadMenu();
        FrameLoop.Step();
        Assert.True(Playing(m.mainPanel, "Show") && Interactable(m.mainPanel));
        Assert.True(Playing(m.logo, "Intro") && Playing(m.extras, "Intro"));
        Assert.False(Interactable(m.worldMap) || Interactable(m.credits));

        Click(m.creditButton);
        FrameLoop.RunSeconds(1f);
        Assert.True(Playing(m.mainPanel, "Hide") && !Interactable(m.mainPanel));
        Assert.True(Playing(m.logo, "LogoToLeft") && Playing(m.extras, "Hide"));
        Assert.True(Playing(m.credits, "Show") && Interactable(m.credits));
        Assert.True(m.credits.creditAnimator.GetCurrentAnimatorStateInfo(0).IsName("CreditRoll"));

        // Back swaps the panels at once; the assertions run with no frame stepped.
        Click(m.creditBack);
        Assert.True(Playing(m.credits, "Hide") && !Interactable(m.credits));
        Assert.True(Playing(m.mainPanel, "Show") && Interactable(m.mainPanel));
        Assert.True(Playing(m.logo, "Intro") && Playing(m.extras, "Intro"));
    }

    [Fact]
    public void WorldMapBackRestoresTheTitleAndForgetsThePickedLevel()
    {
        NewSave();
        PlayerData.menuInitState = 2;
        MenuSceneRig m = LoadMenu();
        FrameLoop.Step();
        // menuInitState 2 opens the map with a level already selected, so lastSelected is set
        // before back.
        Assert.NotNull(m.map.lastSelected);

        Click(m.mapBack);
        Assert.True(Playing(m.worldMap, "Hide") && !Interactable(m.worldMap));
        Assert.True(Playing(m.mainPanel, "Show") && Interactable(m.mainPanel));
        Assert.True(Playing(m.logo, "LeftToLogo") && Playing(m.extras, "Show"));
        // Back selects the title's first button and clears lastSelected, so a later map visit
        // starts without the old pick.
        Assert.Same(m.mainFirst.gameObject, EventSystem.current.currentSelectedGameObject);
        Assert.Null(m.map.lastSelected);
    }
}
