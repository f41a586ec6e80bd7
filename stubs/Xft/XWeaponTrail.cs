// Stand-in for Xffect (not its code): XWeaponTrail, a weapon's trail that is shown, hidden, or faded out over a time.
using UnityEngine;

namespace Xft
{
    public class XWeaponTrail : MonoBehaviour
    {
        // Whether the trail is drawn, and its opacity (1 shown, falling to 0 while it fades out).
        public bool IsActive { get; private set; }
        public float Alpha { get; private set; }
        float fadeTime, fadeLeft;

        public void Activate()
        {
            IsActive = true;
            Alpha = 1f;
            fadeLeft = 0f;
        }

        public void Deactivate()
        {
            IsActive = false;
            Alpha = 0f;
            fadeLeft = 0f;
        }

        public void StopSmoothly(float fadeTime)
        {
            if (!IsActive) return;
            if (fadeTime <= 0f) { Deactivate(); return; }
            this.fadeTime = fadeLeft = fadeTime;
        }

        void Update()
        {
            if (fadeLeft <= 0f) return;
            fadeLeft -= Time.deltaTime;
            if (fadeLeft <= 0f) Deactivate();
            else Alpha = fadeLeft / fadeTime;
        }
    }
}
