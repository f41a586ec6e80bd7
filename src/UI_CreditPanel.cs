/*
 * Credits panel that starts hidden and shows or hides through Animator Show and Hide states,
 * switching CanvasGroup input to match. It keeps no shown flag, so each call plays its state. Back
 * hides it and calls the main panel, logo and extra elements back into view.
 */
using UnityEngine;

public class UI_CreditPanel : MonoBehaviour
{
    // 动画组件
    private Animator thisAnimator;
    // UICanvas组
    private CanvasGroup thisCanvasGroup;
    // Animator参数
    private int hashShow, hashHide, hashCreditRoll;

    // 其他UI联系
    [Header("=== 其他UI连接 ===")]
    public UI_MainPanel mainPanel;
    public UI_GameLogo gameLogo;
    public UI_ExtraElements extraElements;
    public Animator creditAnimator;

    private void Awake()
    {
        thisAnimator = GetComponent<Animator>();
        thisCanvasGroup = GetComponent<CanvasGroup>();
        thisCanvasGroup.alpha = 0;
        thisCanvasGroup.interactable = false;
        thisCanvasGroup.blocksRaycasts = false;
        thisAnimator.enabled = false;

        hashShow = Animator.StringToHash("Show");
        hashHide = Animator.StringToHash("Hide");
        hashCreditRoll = Animator.StringToHash("CreditRoll");
    }

    public void ShowUI()
    {
        thisAnimator.enabled = true;
        thisAnimator.Play(hashShow);
        thisCanvasGroup.interactable = true;
        thisCanvasGroup.blocksRaycasts = true;
        // Normalized time 0 on layer 0 restarts the separate CreditRoll animation from its
        // beginning on every show.
        creditAnimator.Play(hashCreditRoll, 0, 0);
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
        mainPanel.ShowUI();
        gameLogo.IntroUI();
        extraElements.IntroUI();
    }
}
