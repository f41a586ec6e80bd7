/*
 * Animates a group of extra menu elements through Intro, Show and Hide Animator states, accepting
 * input after Intro or Show and blocking it after Hide.
 */
using UnityEngine;

public class UI_ExtraElements : MonoBehaviour
{
    // 动画组件
    private Animator thisAnimator;
    // UICanvas组
    private CanvasGroup thisCanvasGroup;
    // Animator参数
    private int hashIntro, hashShow, hashHide;

    private void Awake()
    {
        thisAnimator = GetComponent<Animator>();
        thisCanvasGroup = GetComponent<CanvasGroup>();
        thisCanvasGroup.alpha = 0;
        thisCanvasGroup.interactable = false;
        thisCanvasGroup.blocksRaycasts = false;
        // The zero alpha holds only until the IntroUI call below turns the Animator on.
        thisAnimator.enabled = false;

        hashIntro = Animator.StringToHash("Intro");
        hashShow = Animator.StringToHash("Show");
        hashHide = Animator.StringToHash("Hide");

        // The Intro animation starts as soon as the object wakes; MenuSceneInitial's Start calls
        // HideUI afterwards when the scene opens on the map or credits.
        IntroUI();
    }

    public void IntroUI()
    {
        thisAnimator.enabled = true;
        thisAnimator.Play(hashIntro);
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
}
