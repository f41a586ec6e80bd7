/*
 * Plays a spell-card cut-in. A portrait frame slides in from the right, then leaves down-left
 * while scaling up and fading. Meanwhile the spell name slides in from the lower left, moves up to
 * the centre, holds, then moves right. CutIn slows game time to a tenth for pauseTime real
 * seconds, so every tween uses SetUpdate(true) and every wait counts real time to keep the effect
 * at full speed. Stages chain: a tween's OnComplete starts a real-time wait, which starts the next
 * tweens in fixed slots of tweenerList.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
// 这是符卡立绘的效果
public class UI_SpellEffect : MonoBehaviour
{
    // 这是符卡立绘的框架
    public RectTransform cutInFrame;

    // 这是符卡立绘UI
    public Image cutIn;

    //这是符卡名UI
    public Text spellText;

    //这是后方图片UI
    public Image cutInObject;

    //以下是各种动画时长
    public float duration = 0.2f;
    /// <summary>
    /// With these defaults, timed in real seconds, the name reaches x -200 at 0.2 s, rises from 0.7
    /// s, holds from 1.0 s and leaves from 4.0 s to 4.2 s. The frame arrives at 0.2 s and leaves
    /// from 0.5 s to 0.7 s.
    /// </summary>
    public float imageShowTime = 0.3f;
    public float outDuration = 0.2f;
    public float spellTime1 = 0.2f;
    public float spellTime2 = 0.5f;
    public float spellTime3 = 0.3f;
    public float spellTime4 = 3;
    public float spellTime5 = 0.2f;
    public float pauseTime = 0.5f;
    private Coroutine coroutine1;
    private Coroutine coroutine2;
    private List<Coroutine> coroutineList = new List<Coroutine>();
    /// <summary>
    /// Eight slots, one per stage, indexed 0 to 7. Each stage overwrites its own slot, and the kill
    /// loop in CutIn reaches only tweens stored here.
    /// </summary>
    private List<Tweener> tweenerList = new List<Tweener>
    {
        null,
        null,
        null,
        null,
        null,
        null,
        null,
        null,
    };
    // cutIn通过这个方法来调用
    public void CutIn(Image cutInImage = null, string spellString = null, AudioSource audio = null)
    {
        gameObject.SetActive(true);
        if(audio != null) //如果传入了符卡音效，则播放对应音效
        {
            AudioManager.instance.AudioPlay(gameObject, audio);
        }

        if (cutInImage != null)
        {
            cutIn.sprite = cutInImage.sprite;
            cutIn.rectTransform.anchoredPosition = cutInImage.rectTransform.anchoredPosition;
            cutIn.rectTransform.sizeDelta = cutInImage.rectTransform.sizeDelta; //大小设置
            cutIn.rectTransform.localScale = cutInImage.rectTransform.localScale; //缩放
        }
        if(spellString != null)
        {
            spellText.text = spellString;
        }

        // 清除当前所有动画，防止覆盖问题
        for (int i = 0; i < tweenerList.Count; i++)
        {
            // Kill(true) completes each live tween before killing it, so its target jumps to that
            // tween's end value rather than stopping midway.
            if (tweenerList[i] != null && tweenerList[i].IsActive()) tweenerList[i].Kill(true);
        }
        for (int i = 0; i < coroutineList.Count; i++)
        {
            StopCoroutine(coroutineList[i]);
        }
        if (coroutineList.Count > 0)
        {
            coroutineList.Clear();
        }

        // The slowdown stays in force until PauseCoroutine restores a scale of 1 after pauseTime
        // real seconds.
        Time.timeScale = 0.1f;
        coroutineList.Add(StartCoroutine(PauseCoroutine(pauseTime)));

        // Start values are reset on each call because a previous run leaves the name and frame at
        // their exit positions.
        spellText.rectTransform.anchoredPosition = new Vector2(-1280, -550);
        spellText.color = new Color(spellText.color.r, spellText.color.g, spellText.color.b, 0);

        spellText.DOFade(1, spellTime1).SetEase(Ease.OutCubic).SetUpdate(true);
        spellText.rectTransform.localScale = new Vector3(2, 2, 1);

        //这里添加事件
        tweenerList[0] = spellText.rectTransform.DOAnchorPosX(-200, spellTime1).SetAutoKill().OnComplete
        (
            () =>
            {
                coroutineList.Add(StartCoroutine(TextWaitToUp(spellTime2)));
            }
        ).SetUpdate(true);
        cutIn.color = new Color(cutIn.color.r, cutIn.color.g, cutIn.color.b, 1);
        // A zero-length tween completed on kill sets the frame's scale back to 1 at once, undoing
        // the 2x scale left by ImageWaitToOut, just as the alpha reset above undoes its fade.
        cutInFrame.DOScale(1, 0).SetUpdate(true).Kill(true);
        cutInFrame.anchoredPosition = new Vector2(1280, 0);
        //这里添加事件
        tweenerList[1] = cutInFrame.DOAnchorPos(new Vector2(0, 0), duration).SetEase(Ease.OutCubic).OnComplete
        (
            () =>
            {
                coroutineList.Add(StartCoroutine(ImageWaitToOut(imageShowTime)));
            }
        ).SetUpdate(true);
    }

    /// <summary>
    /// Checks realtimeSinceStartup once per frame because, with timeScale at 0.1, a scaled wait of
    /// 0.5 s would last 5 real seconds.
    /// </summary>
    private IEnumerator WaitForRealSeconds(float time) // 这个是等待一定时间的方法
    {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + time)
        {
            yield return null;
        }
    }

    IEnumerator PauseCoroutine(float seconds)
    {
        yield return StartCoroutine(WaitForRealSeconds(seconds));
        Time.timeScale = 1;
    }

    IEnumerator TextWaitToUp(float seconds)
    {
        yield return StartCoroutine(WaitForRealSeconds(seconds));
        // The rise starts only if the frame's slide-in in slot 1 is no longer playing.
        if (!tweenerList[1].IsPlaying())
        {//这里添加事件
            tweenerList[2] = spellText.rectTransform.DOAnchorPos(new Vector2(0, 0), spellTime3).OnComplete
                (
                    () =>
                    {
                        coroutineList.Add(StartCoroutine(TextWaitToOut(spellTime4)));
                    }
                ).SetUpdate(true);
            tweenerList[3] = spellText.rectTransform.DOScale(1, spellTime3).SetAutoKill().SetUpdate(true);
        }
    }
    IEnumerator TextWaitToOut(float seconds) // 这就是最前方文字的动画
    {
        yield return StartCoroutine(WaitForRealSeconds(seconds));
        if (!tweenerList[2].IsPlaying())
        {
            tweenerList[4] = spellText.rectTransform.DOAnchorPos(new Vector2(625, 0), spellTime5).SetEase(Ease.OutCubic).SetAutoKill().SetUpdate(true);
        }
    }
    IEnumerator ImageWaitToOut(float seconds) // 这就是立绘退出的动画
    {
        yield return StartCoroutine(WaitForRealSeconds(seconds));
        if (!tweenerList[1].IsPlaying())
        {
            tweenerList[5] = cutInFrame.DOAnchorPos(new Vector2(-600f, -200f), outDuration).SetEase(Ease.OutCubic).SetAutoKill().SetUpdate(true);
            tweenerList[6] = cutInFrame.DOScale(2f, outDuration).SetAutoKill().SetUpdate(true);
            tweenerList[7] = cutIn.DOFade(0, outDuration).SetEase(Ease.OutCubic).SetAutoKill().SetUpdate(true);
        }
    }
}
