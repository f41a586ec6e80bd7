/*
 * Shows a location banner: the group fades in, title and subtitle slide to x = 0 from opposite
 * sides, and a delayed call fades the group out again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI_Location : MonoBehaviour
{
    public Text title;
    public Text subTitle;
    public CanvasGroup thisCanvasGroup;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void ShowLocation(){
        thisCanvasGroup.DOFade(1, 0.3f);
        Vector3 titlePosition = title.rectTransform.anchoredPosition;
        Vector3 subTitlePosition = subTitle.rectTransform.anchoredPosition;
        // Titles start 50 units either side of their anchors, so the 0.5 s slides meet in the
        // middle.
        titlePosition.x = -50;
        subTitlePosition.x = 50;
        title.rectTransform.anchoredPosition = titlePosition;
        subTitle.rectTransform.anchoredPosition = subTitlePosition;

        title.rectTransform.DOAnchorPosX(0, 0.5f);
        subTitle.rectTransform.DOAnchorPosX(0, 0.5f);

        // A repeat call within 2.5s drops the earlier hide, so the new banner stays its full time.
        CancelInvoke();
        Invoke("HideLocation",2.5f);
    }

    public void HideLocation(){
        thisCanvasGroup.DOFade(0, 0.3f);
    }
}
