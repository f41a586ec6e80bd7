/*
 * Key-settings panel that starts hidden and shows or hides through Animator Show and Hide states.
 * isShown guards both, so a repeated ShowUI or HideUI call does nothing until the opposite one has
 * run.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_KeySettingsPanel : MonoBehaviour
{
    // UI是否在显示周期内
    public bool isShown;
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
        // The Animator stays off until the first ShowUI, so nothing overrides the zero alpha
        // above.
        thisAnimator.enabled = false;

        hashShow = Animator.StringToHash("Show");
        hashHide = Animator.StringToHash("Hide");
    }

    public void ShowUI()
    {
        if(!isShown)
        {
            isShown = true;
            thisAnimator.enabled = true;
            thisAnimator.Play(hashShow);
            thisCanvasGroup.interactable = true;
            thisCanvasGroup.blocksRaycasts = true;
        }
    }

    public void HideUI()
    {
        if(isShown)
        {
            isShown = false;
            thisAnimator.enabled = true;
            thisAnimator.Play(hashHide);
            thisCanvasGroup.interactable = false;
            thisCanvasGroup.blocksRaycasts = false;
        }
    }

    // 确认键
    public void Back()
    {
        // Back goes through HideUI, so it does nothing if the panel is already hidden.
        HideUI();
    }
}
