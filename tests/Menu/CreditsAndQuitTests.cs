/*
 * Builds a title screen in code, with main, credit and exit panels that each carry an Animator and
 * a CanvasGroup. The Credit and Exit buttons are wired to two listeners each, and the test checks
 * the animator states, the credit roll's restart and the quit flags. Panel adds one such panel,
 * and Playing checks the state playing on layer 0 of a panel's Animator.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CreditsAndQuitTests : GameTest
{
    static T Panel<T>(GameObject root, string name) where T : Component
    {
        T panel = SettingsRig.Add<T>(root, name);
        panel.gameObject.AddComponent<Animator>();
        panel.gameObject.AddComponent<CanvasGroup>();
        return panel;
    }

    static bool Playing(Component panel, string state) => panel.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);

    [Fact]
    public void TheTitleOpensTheRollingCreditsAndBackAndTheExitButtonsQuitOnYesOnly()
    {
        // Clears the flag first, so a later true can only come from this test.
        Application.quitRequested = false;
        GameObject root = SettingsRig.Root("Title");
        UI_MainPanel main = Panel<UI_MainPanel>(root, "MainPanel");
        UI_CreditPanel credits = Panel<UI_CreditPanel>(root, "CreditPanel");
        UI_ExitPanel exit = Panel<UI_ExitPanel>(root, "ExitPanel");
        credits.mainPanel = main;
        credits.gameLogo = Panel<UI_GameLogo>(root, "GameLogo");
        credits.extraElements = Panel<UI_ExtraElements>(root, "ExtraElements");
        credits.creditAnimator = SettingsRig.Add<Animator>(root, "CreditRoll");
        Button credit = SettingsRig.Button(root, "Credit"), quit = SettingsRig.Button(root, "Exit");
        // Credit hides the main panel and shows the credits.
        credit.onClick.AddListener(main.Credit);
        credit.onClick.AddListener(credits.ShowUI);
        quit.onClick.AddListener(main.Eixt);
        quit.onClick.AddListener(exit.ShowUI);
        root.SetActive(true);
        // One frame lets the panels start before the first click.
        FrameLoop.Step();

        credit.onClick.Invoke();
        Assert.True(Playing(credits, "Show") && Playing(main, "Hide"));
        Assert.True(credits.GetComponent<CanvasGroup>().interactable);
        FrameLoop.RunSeconds(0.5f);
        // Back reverses the show, brings the main panel back and replays the logo intro.
        credits.Back();
        Assert.True(Playing(credits, "Hide") && Playing(main, "Show") && Playing(credits.gameLogo, "Intro"));
        credit.onClick.Invoke();
        AnimatorStateInfo roll = credits.creditAnimator.GetCurrentAnimatorStateInfo(0);
        // Each opening restarts the roll at normalized time 0.
        Assert.True(roll.IsName("CreditRoll") && roll.normalizedTime == 0f, "the roll starts again from the top");

        quit.onClick.Invoke();
        // No only hides the exit panel and does not request a quit.
        exit.No();
        Assert.True(Playing(exit, "Hide"));
        Assert.False(Application.quitRequested);
        quit.onClick.Invoke();
        exit.Yes();
        Assert.True(Application.quitRequested);
        int quits = Application.quitCount;
        // ExitGame requests exactly one quit.
        root.AddComponent<UtilityFunctions>().ExitGame();
        Assert.Equal(quits + 1, Application.quitCount);
    }
}
