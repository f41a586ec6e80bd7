using UnityEngine;

/// <summary>
/// Holds the tutorial pages of a level and the two masks behind them; level scripts open a page
/// through its Set*TutorialCanvas method and the page itself closes the masks after its last sheet.
/// </summary>
public class UI_TutorialCanvas : MonoBehaviour
{
    public static UI_TutorialCanvas instance;

    public GameObject Mask;
    public GameObject TextMask;

    public UI_TutorialPage moveTutorial;
    public UI_TutorialPage ammoTutorial;
    public UI_TutorialPage hpTutorial;
    public UI_TutorialPage dashTutorial;
    public UI_TutorialPage bombTutorial;
    public UI_TutorialPage secondaryTutorial;
    public UI_TutorialPage pointTutorial;
    public UI_TutorialPage secondaryChangeTutorial;
    public UI_TutorialPage magicPieceTutorial;

    void Awake()
    {
        instance = this;
    }

    public void SetMoveTutorialCanvas()
    {
        moveTutorial.StartPage();
    }

    public void SetAmmoTutorialCanvas()
    {
        ammoTutorial.StartPage();
    }

    public void SetHpTutorialCanvas()
    {
        hpTutorial.StartPage();
    }

    public void SetDashTutorialCanvas()
    {
        dashTutorial.StartPage();
    }

    public void SetBombTutorialCanvas()
    {
        bombTutorial.StartPage();
    }

    public void SetSecondaryTutorialCanvas()
    {
        secondaryTutorial.StartPage();
    }

    public void SetPointTutorialCanvas()
    {
        pointTutorial.StartPage();
    }

    public void SetSecondaryChangeTutorialCanvas()
    {
        secondaryChangeTutorial.StartPage();
    }

    public void SetMagicPieceTutorialCanvas()
    {
        magicPieceTutorial.StartPage();
    }
}
