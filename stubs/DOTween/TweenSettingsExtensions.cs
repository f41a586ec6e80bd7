// Stand-in for DOTween (not its code): TweenSettingsExtensions, the chained setters (ease, update mode, auto-kill, target, OnComplete).
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && t.alive) t.easeType = ease;
            return t;
        }

        // true: the tween runs on unscaled time, ignoring Time.timeScale.
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null && t.alive) t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            if (t != null && t.alive) t.autoKill = autoKillOnCompletion;
            return t;
        }

        // The target the tween is filed under, for DOTween.Kill and Complete by target.
        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t != null && t.alive) t.target = target;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.alive) t.onComplete = action;
            return t;
        }
    }
}
