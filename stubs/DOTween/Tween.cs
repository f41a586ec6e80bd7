// Stand-in for DOTween (not its code): Tween, the base of every tween: timing, ease, update mode, completion, kill.
namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal Ease easeType = Ease.OutQuad; // DOTween's default ease
        internal bool isIndependentUpdate, autoKill = true;
        internal bool alive = true, playing = true, completed, started;
        internal TweenCallback onComplete;

        // Startup reads the start value (on the first update, as DOTween does); Apply sets the value for an eased 0..1 progress.
        protected abstract void Startup();
        protected abstract void Apply(float easedProgress);

        internal void Advance(float dt)
        {
            if (!alive || !playing) return;
            if (!started) { started = true; Startup(); }
            elapsed += dt;
            if (elapsed >= duration) Finish();
            else Apply(Evaluate(easeType, elapsed / duration));
        }

        // Jumps to the end value, raises OnComplete, and is removed if it auto-kills.
        internal void Finish()
        {
            if (!alive || completed) return;
            if (!started) { started = true; Startup(); }
            elapsed = duration;
            Apply(1f);
            completed = true; playing = false;
            onComplete?.Invoke();
            if (autoKill) Remove();
        }

        internal void Remove()
        {
            if (!alive) return;
            alive = false; playing = false;
            DOTween.Unregister(this);
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutQuad: return t * (2f - t);
                case Ease.OutCubic: { float u = 1f - t; return 1f - u * u * u; }
                default: return t;
            }
        }
    }
}
