// Stand-in for Xffect (not its code): XWeaponTrail, a weapon's trail that is shown, hidden, or hidden after a fade time.
using UnityEngine;

namespace Xft
{
    public class XWeaponTrail : MonoBehaviour
    {
        // Whether the trail is drawn; a smooth stop hides it once its fade time has passed.
        public bool IsActive { get; private set; }
        float fadeLeft;

        public void Activate()
        {
            IsActive = true;
            fadeLeft = 0f;
        }

        public void Deactivate()
        {
            IsActive = false;
            fadeLeft = 0f;
        }

        public void StopSmoothly(float fadeTime)
        {
            if (!IsActive) return;
            if (fadeTime <= 0f) { Deactivate(); return; }
            fadeLeft = fadeTime;
        }

        void Update()
        {
            if (fadeLeft <= 0f) return;
            fadeLeft -= Time.deltaTime;
            if (fadeLeft <= 0f) Deactivate();
        }
    }
}
