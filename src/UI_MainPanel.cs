/*
 * Runs a menu panel that plays its Show animation on load and hides itself whenever a menu entry
 * is chosen, toggling input through the CanvasGroup with each animation.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class UI_MainPanel : MonoBehaviour
{
    Animator thisAnimator;
    CanvasGroup thisCanvasGroup;
    int hashShow;
    int hashHide;

    private void Awake()
    {
        // Both components must be on this GameObject, or the lines below throw.
        thisAnimator = GetComponent<Animator>();
        thisCanvasGroup = GetComponent<CanvasGroup>();

        thisCanvasGroup.alpha = 0;
        thisCanvasGroup.interactable = false;
        thisCanvasGroup.blocksRaycasts = false;

        // The Animator stays off so the zeroed CanvasGroup holds until ShowUI enables it.
        thisAnimator.enabled = false;
        hashShow = Animator.StringToHash("Show");
        hashHide = Animator.StringToHash("Hide");

        ShowUI();
    }

    public void ShowUI()
    {
        thisAnimator.enabled = true;
        thisAnimator.Play(hashShow);
        // Input turns on at once, before the Show animation finishes.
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

    /// <summary>
    /// Each menu handler below only hides the panel.
    /// </summary>
    public void StoryMode()
    {
        HideUI();
    }

    public void Tutorial()
    {
        HideUI();
    }

    public void Musicroom()
    {
        HideUI();
    }

    public void Config()
    {
        HideUI();
    }

    public void Credit()
    {
        HideUI();
    }

    public void Eixt()
    {
        HideUI();
    }
}
