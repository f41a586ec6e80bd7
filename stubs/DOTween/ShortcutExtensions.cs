// Stand-in for DOTween (not its code): ShortcutExtensions, tweens on Transform and Material, and DOKill/DOComplete by target.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Make(target, () => target.localScale, x => target.localScale = x, endValue, duration, Tweener.Lerp);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // Fades the alpha of the material's main colour.
        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return Tweener.Make(target, () => target.color.a, x => { Color c = target.color; target.color = new Color(c.r, c.g, c.b, x); }, endValue, duration, Tweener.Lerp);
        }

        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }

        public static int DOComplete(this Component target) { return DOTween.Complete(target); }
    }
}
