/*
 * Moves the game logo between a centred position and a left-hand one through named Animator
 * states, and also plays Intro, Show and Hide. Every method except HideUI leaves the logo
 * accepting input.
 */
using UnityEngine;

public class UI_GameLogo : MonoBehaviour
{
    // 动画组件
    private Animator thisAnimator;
    // UICanvas组
    private CanvasGroup thisCanvasGroup;
    // Animator参数
    private int hashIntro, hashShow, hashHide;
    /// <summary>
    /// State hashes for the two transitions: ToLeft and ToLeftImmediately share LogoToLeft, and
    /// ToLogo plays LeftToLogo.
    /// </summary>
    private int hashLogoToLeft, hashLeftToLogo;

    private void Awake()
    {
        thisAnimator = GetComponent<Animator>();
        thisCanvasGroup = GetComponent<CanvasGroup>();
        thisCanvasGroup.alpha = 0;
        thisCanvasGroup.interactable = false;
        thisCanvasGroup.blocksRaycasts = false;
        thisAnimator.enabled = false;

        hashIntro = Animator.StringToHash("Intro");
        hashShow = Animator.StringToHash("Show");
        hashHide = Animator.StringToHash("Hide");
        hashLogoToLeft = Animator.StringToHash("LogoToLeft");
        hashLeftToLogo = Animator.StringToHash("LeftToLogo");

        // Intro starts from Awake, so the logo animates in on load unless a later call, such as
        // MenuSceneInitial's ToLeftImmediately, replaces it.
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

    // 转换到左侧位置
    public void ToLeft()
    {
        thisAnimator.enabled = true;
        thisAnimator.Play(hashLogoToLeft);
        thisCanvasGroup.interactable = true;
        thisCanvasGroup.blocksRaycasts = true;
    }
    
    // 立刻转换到左侧位置
    public void ToLeftImmediately()
    {
        thisAnimator.enabled = true;
        // Playing LogoToLeft at normalized time 1 on layer 0 jumps to its last frame, so the logo
        // is already on the left when a scene opens on the map or credits.
        thisAnimator.Play(hashLogoToLeft, 0, 1f);
        thisCanvasGroup.interactable = true;
        thisCanvasGroup.blocksRaycasts = true;
    }

    // 转换到上方位置
    public void ToLogo()
    {
        thisAnimator.enabled = true;
        thisAnimator.Play(hashLeftToLogo);
        thisCanvasGroup.interactable = true;
        thisCanvasGroup.blocksRaycasts = true;
    }
}
