/*
 * Quit-confirmation panel that starts transparent and unresponsive and shows or hides through
 * Animator Show and Hide states. Yes ends the application, and No only hides the panel.
 */
using UnityEngine;

public class UI_ExitPanel : MonoBehaviour
{
    // 动画组件
    private Animator thisAnimator;
    // UICanvas组
    private CanvasGroup thisCanvasGroup;
    // Animator参数
    private int hashShow, hashHide;

    private void Awake()
    {
        thisAnimator = GetComponent<Animator>();
        thisCanvasGroup = GetComponent<CanvasGroup>();
        thisCanvasGroup.alpha = 0;
        thisCanvasGroup.interactable = false;
        thisCanvasGroup.blocksRaycasts = false;
        // Disabling the Animator keeps the zero alpha in place until ShowUI or HideUI turns it
        // back on.
        thisAnimator.enabled = false;

        hashShow = Animator.StringToHash("Show");
        hashHide = Animator.StringToHash("Hide");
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

    public void Yes()
    {
        // Application.Quit closes a built player; in the Unity editor it has no effect.
        Application.Quit();
    }

    public void No()
    {
        HideUI();
    }
}
