// Stand-in for DOTween (not its code): DOTweenModuleUI, tweens on UI parts (CanvasGroup, Graphic, RectTransform, Text).
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Tweener.Make(target, () => target.alpha, x => target.alpha = x, endValue, duration, Tweener.Lerp);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return Tweener.Make(target, () => target.color, x => target.color = x, endValue, duration, Tweener.Lerp);
        }

        // Moves only the alpha of the graphic's colour.
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Tweener.Make(target, () => target.color.a, x => { Color c = target.color; target.color = new Color(c.r, c.g, c.b, x); }, endValue, duration, Tweener.Lerp);
        }

        /// <summary>
        /// Unlike DOTween's DOAnchorPos and DOAnchorPosX, these stub versions take no snapping
        /// argument.
        /// </summary>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return Tweener.Make(target, () => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration, Tweener.Lerp);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return Tweener.Make(target, () => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration, Tweener.Lerp);
        }

        // Types endValue over the text character by character; with richTextEnabled tags appear whole and take no time.
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true)
        {
            // DOTween's DOText also takes a scramble mode and scramble characters; this stub has
            // neither.
            StringOptions options = new StringOptions { richTextEnabled = richTextEnabled };
            return Tweener.Make(target, () => target.text, x => target.text = x, endValue ?? string.Empty, duration,
                (start, end, t) => StringPlugin.Evaluate(options, start, end, t));
        }
    }
}
