using UnityEngine;
using DG.Tweening;

/// <summary>
/// Full-screen black cover (CanvasGroup) faded in or out over the given seconds, for scene cuts and
/// for leaving the level. Starts clear.
/// </summary>
public class UI_BlackMask : MonoBehaviour
{
    private CanvasGroup thisCanvasGroup;

    void Awake()
    {
        thisCanvasGroup = GetComponent<CanvasGroup>();
        thisCanvasGroup.alpha = 0;
        thisCanvasGroup.blocksRaycasts = false;
    }

    public void ShowUI(float time)
    {
        // A fade still running is dropped, so the newest call decides where the mask ends.
        thisCanvasGroup.DOKill();
        thisCanvasGroup.blocksRaycasts = true;
        thisCanvasGroup.DOFade(1, time);
    }

    public void HideUI(float time)
    {
        thisCanvasGroup.DOKill();
        thisCanvasGroup.blocksRaycasts = false;
        thisCanvasGroup.DOFade(0, time);
    }
}
