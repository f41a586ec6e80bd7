/*
 * Switches between the in-game view and the level map. Awake registers ShowCanvas as
 * TransportLake's lakeProxy and wires the back button to BackToGame. ShowCanvas takes control from
 * the player, hides the game UI and its camera, fades the map in and preselects the level matching
 * the saved progress. BackToGame fades the map out, and only after the fade does it restore the
 * game UI and player control. The Intro, Show and Hide methods drive this panel's own Animator and
 * CanvasGroup.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class UI_MapContent : MonoBehaviour
{
    private Animator thisAnimator;
    private CanvasGroup thisCanvasGroup;
    private int hashIntro, hashShow, hashHide;

    [Header("=== 其他UI连接 ===")]
    public UI_ExtraElements extraElements;
    public UI_Map uiMap;
    public UI_LevelInfoPanel infoPanel;
    public CanvasGroup canvasMap;
    public Button backButton;

    [Header("=== Canvas Out 连接 ===")]
    public GameObject gameUiCamera;
    public CanvasGroup gameUiCanvasGroup;

    private void Awake()
    {
        thisAnimator = GetComponent<Animator>();
        thisCanvasGroup = GetComponent<CanvasGroup>();
        thisAnimator.enabled = false;

        hashIntro = Animator.StringToHash("Intro");
        hashShow = Animator.StringToHash("Show");
        hashHide = Animator.StringToHash("Hide");
        backButton.onClick.AddListener(BackToGame);
        TransportLake.instance.lakeProxy = ShowCanvas;
    }

    private void BackToGame()
    {
        // The map stays interactive, and player control stays off, until the 0.2 s fade completes.
        canvasMap.DOFade(0, 0.2f).OnComplete(() =>
        {
            canvasMap.interactable = false;
            canvasMap.blocksRaycasts = false;
            canvasMap.gameObject.SetActive(false);
            gameUiCamera.SetActive(true);
            gameUiCanvasGroup.DOFade(1, 0.2f);
            gameUiCanvasGroup.interactable = true;
            gameUiCanvasGroup.blocksRaycasts = true;
            PlayerSystem.instance.enableControl = true;
        });
    }
    public void ShowCanvas()
    {
        PlayerSystem.instance.enableControl = false;
        gameUiCanvasGroup.alpha = 0;
        gameUiCamera.SetActive(false);
        gameUiCanvasGroup.interactable = false;
        gameUiCanvasGroup.blocksRaycasts = false;
        canvasMap.gameObject.SetActive(true);
        canvasMap.DOFade(1, 0.2f);
        canvasMap.interactable = true;
        canvasMap.blocksRaycasts = true;
        // lastSelected is cleared first so OnInit runs the level-select path instead of opening
        // the store.
        uiMap.ResetLastSelected();
        int index = PlayerData.LevelProgress;
        // Progress is clamped to 3 because UI_Map hides buttons from index 4 on; for example,
        // progress 6 selects index 3.
        if (index >= 4)
        {
            index = 3;
        }
        uiMap.OnInit(index);
        EventSystem.current.SetSelectedGameObject(uiMap.buttons[index].gameObject);
    }

    public void IntroUI()
    {
        thisAnimator.enabled = true;
        thisAnimator.Play(hashIntro);

        thisCanvasGroup.interactable = true;
        thisCanvasGroup.blocksRaycasts = true;
        uiMap.SetSelected();
    }

    public void IntroUIImmediately()
    {
        thisAnimator.enabled = true;
        // Normalized time 1 jumps straight to the end of the Intro state.
        thisAnimator.Play(hashIntro, 0, 1);

        thisCanvasGroup.interactable = true;
        thisCanvasGroup.blocksRaycasts = true;
    }

    public void ShowUI()
    {
        thisAnimator.enabled = true;
        thisAnimator.Play(hashShow);

        thisCanvasGroup.interactable = true;
        thisCanvasGroup.blocksRaycasts = true;
    }
    public void HideUI()
    {
        thisAnimator.enabled = true;
        thisAnimator.Play(hashHide);

        thisCanvasGroup.interactable = false;
        thisCanvasGroup.blocksRaycasts = false;
    }

    public void Back()
    {
        HideUI();
        extraElements.ShowUI();
        uiMap.ResetLastSelected();
    }
}
