/*
 * Pause menu with a confirm dialog. The menu button toggles a panel and freezes time while it is
 * open; restart, fortress and exit set modalState, fill the dialog text from a template and open
 * the dialog. Yes loads the chosen scene; No toggles the dialog shut. Dialog tweens run on
 * unscaled time so they play while time is frozen.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Text.RegularExpressions; 

/// <summary>
/// Plain holder for a config type, a setting name and its new value.
/// </summary>
public struct ConfigSet
{
    public string configType;
    public string name;
    public string newValue;

    public ConfigSet(string configType, string name, string newValue)
    {
        this.configType = configType;
        this.name = name;
        this.newValue = newValue;
    }
}
public class UI_Menu : MonoBehaviour
{
    public Button menuButton;
    public GameObject areaObj;
    public RectTransform gamePausedPanel;
    public CanvasGroup menuArea;

    public Button resumeButton;
    public Button settingButton;
    public Button restartButton;
    public Button missionButton;
    public Button exitButton;

   
    
    public GameObject exitMask;
    public RectTransform exitPanel;
    public Button exitYesButton;
    public Button exitNoButton;
    public Text confirmContent;
    /// <summary>
    /// True from the moment the dialog opens until hiding starts, not when the hide tween ends.
    /// </summary>
    public bool _isShow;
    /// <summary>
    /// Chosen confirm: 0 reloads, 1 loads Level0, 2 loads build scene 0; DoConfirmed treats any
    /// other value as 2.
    /// </summary>
    public int modalState;

    /// <summary>
    /// Dialog text as authored, with a {{...}} placeholder; each ShowConfirm replaces from this
    /// copy, so earlier choices never stick.
    /// </summary>
    string tpl = string.Empty;

    public void Awake()
    {
        tpl = confirmContent.text;
        menuButton.onClick.AddListener(ShowContent);
        resumeButton.onClick.AddListener(ShowContent);
        restartButton.onClick.AddListener(ShowConfirm(0));
        missionButton.onClick.AddListener(ShowConfirm(1));
        exitButton.onClick.AddListener(ShowConfirm(2));
        exitNoButton.onClick.AddListener(ShowExitConfirm);
        exitYesButton.onClick.AddListener(DoConfirmed);
    }

    /// <summary>
    /// Yes on the confirm dialog: reloads the level, goes to the fortress (Level0) or to the menu,
    /// the first scene of the build. Time runs again in the scene that follows.
    /// </summary>
    void DoConfirmed()
    {
        // timeScale is global and survives LoadScene, so the 0 set by the open menu would carry
        // into the next scene.
        Time.timeScale = 1;
        if (modalState == 0) SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        else if (modalState == 1) SceneManager.LoadScene("Level0");
        else SceneManager.LoadScene(0);
    }

    /*0-重新游戏   1-传送回要塞   2-回到主菜单*/
    public UnityEngine.Events.UnityAction ShowConfirm(int modal){
        // An unknown modal leaves modalState and the text as they were but still toggles the
        // dialog.
        return () => {
            switch (modal)
            {

                case 0:
                    modalState = modal;
                    // The greedy .* spans from the first {{ to the last }}, so "Confirm {{x}}?"
                    // gets the label in place of {{x}}.
                    confirmContent.text = Regex.Replace(tpl, "{{.*}}", "重新游戏");
                    break;
                case 1:
                    modalState = modal;
                    confirmContent.text = Regex.Replace(tpl, "{{.*}}", "传送回要塞"); 
                    break;
                case 2:
                    modalState = modal;
                    confirmContent.text = Regex.Replace(tpl, "{{.*}}", "回到主菜单");
                    break;
                default:
                    break;
            }
            ShowExitConfirm();
        };
    }

    public void ShowExitConfirm(){

        ShowExitPanel(!_isShow);
    }
    public void ShowExitConfirm(bool show)
    {

        ShowExitPanel(show);
    }
    void ShowExitPanel(bool show){
        if(show){
            menuButton.interactable = false;
            exitPanel.gameObject.SetActive(true);
            exitMask.SetActive(true);

            Tweener scaleTweener = exitPanel.DOScale(new Vector3(1f, 1f, 1f), 0.3f);

            scaleTweener.SetUpdate(true);
            exitPanel.GetComponent<CanvasGroup>().DOFade(1, 0.3f).SetUpdate(true);
            
            menuArea.interactable = false;
            menuArea.blocksRaycasts = false;

            _isShow = true;
            exitPanel.GetComponent<UI_SetSelected>().SetSelected();
        }
        else{
            menuButton.interactable = true;

            exitMask.SetActive(false);
            // Hiding stretches the panel to twice its width while fading; the panel stays active
            // and the menu stays blocked until that tween completes.
            Tweener scaleTweener = exitPanel.DOScale(new Vector3(2f, 1f, 1f), 0.3f);
            scaleTweener.SetUpdate(true);
            exitPanel.GetComponent<CanvasGroup>().DOFade(0, 0.3f).SetUpdate(true);

            scaleTweener.OnComplete(() =>
            {
                exitPanel.gameObject.SetActive(false);
                menuArea.interactable = true;
                menuArea.blocksRaycasts = true;
            });

            _isShow = false;
        }
    }

    // Game time stands still while the menu is open and runs as before once it closes.
    float timeScaleSaved = 1f;
    void ShowContent(){
        areaObj.SetActive(!areaObj.activeSelf);
        // A timeScale of 0.5 at opening comes back as 0.5 on closing.
        if (areaObj.activeSelf) { timeScaleSaved = Time.timeScale; Time.timeScale = 0; }
        else Time.timeScale = timeScaleSaved;
    }

}
