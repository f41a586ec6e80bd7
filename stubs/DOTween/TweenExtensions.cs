// Stand-in for DOTween (not its code): TweenExtensions, the controls called on a tween (Kill, IsActive, IsPlaying).
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        // complete: jump to the end (raising OnComplete) before killing.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.alive) return;
            if (complete) t.Finish();
            t.Remove();
        }

        public static bool IsActive(this Tween t) { return t != null && t.alive; }

        public static bool IsPlaying(this Tween t) { return t != null && t.alive && t.playing; }
    }
}
