/*
 * Starts story mode from a button click after a one-second delay, choosing between the opening
 * comic and loading Level0.
 */
using UnityEngine;
using UnityEngine.UI;
using DG;
using DG.Tweening;
using UnityStandardAssets.ImageEffects;

public class UI_StoryModeButton : MonoBehaviour
{
    public UI_LoadingScreenPanel loadingPanel;
    public UI_Level0Comic comic;
    public Button btn { get { return GetComponent<Button>(); } }
	
	// Use this for initialization
	void Start () {
        btn.onClick.AddListener(ButtonEvent);
	}
    public void ButtonEvent()
    {
        // Invoke finds BtnEvent by name, so renaming that method stops the delayed call without a
        // compile error.
        Invoke("BtnEvent", 1f);
    }
    void BtnEvent()
    {
        if (PlayerData.LevelProgress <= 1)
        {
            comic.ShowUI();
        }
        else
        {
            loadingPanel.levelToLoad = "Level0";
            loadingPanel.ShowUI();
        }
    }
}
