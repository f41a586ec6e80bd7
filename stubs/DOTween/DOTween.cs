// Stand-in for DOTween (not its code): DOTween, the tween manager: To(), Kill/Complete by target, and the per-frame update.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        // Tweens advance once a frame, after Update and coroutines.
        static DOTween() { FrameLoop.Updated += Update; }

        internal static void Register(Tween t) { tweens.Add(t); }
        internal static void Unregister(Tween t) { tweens.Remove(t); }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Tweener.Make(null, getter, setter, endValue, duration, Tweener.Lerp);
        }

        // Kills every tween of the target (completing it first if asked); returns how many.
        public static int Kill(object target, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.alive || !Equals(t.target, target)) continue;
                if (complete) t.Finish();
                t.Remove();
                n++;
            }
            return n;
        }

        // Sends every running tween of the target to its end (OnComplete raised); returns how many.
        public static int Complete(object target)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.alive || t.completed || !Equals(t.target, target)) continue;
                t.Finish();
                n++;
            }
            return n;
        }

        public static int KillAll(bool complete = false)
        {
            Tween[] all = tweens.ToArray();
            foreach (Tween t in all) { if (complete) t.Finish(); t.Remove(); }
            return all.Length;
        }

        static void Update()
        {
            if (tweens.Count == 0) return;
            // Tweens created during this pass (e.g. in an OnComplete) start next frame.
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.alive) continue;
                // A tween whose Unity target was destroyed is killed silently.
                if (t.target is UnityEngine.Object o && o == null) { t.Remove(); continue; }
                try { t.Advance(t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime); }
                catch (Exception ex)
                {
                    // As DOTween's safe mode: the failing tween is killed, the error logged, the others go on.
                    t.Remove();
                    FrameLoop.LastException = ex;
                    Debug.LogException(ex);
                    if (FrameLoop.ThrowExceptions) throw;
                }
            }
        }
    }
}
