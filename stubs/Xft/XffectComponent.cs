// Stand-in for Xffect (not its code): XffectComponent, an effect object that is switched on, stops emitting, and fades out or ends after its life time.
using UnityEngine;

namespace Xft
{
    public class XffectComponent : MonoBehaviour
    {
        // Seconds the effect lives after Active() before it switches itself off; -1 lives until stopped.
        public float LifeTime = -1f;

        public float ElapsedTime { get; private set; }
        float stopTimer = -1f;

        // Switches the effect's object on and starts it from the beginning.
        public void Active()
        {
            gameObject.SetActive(true);
            ElapsedTime = 0f;
            stopTimer = -1f;
        }

        public void DeActive()
        {
            stopTimer = -1f;
            gameObject.SetActive(false);
        }

        // No new particles; the ones out already live on.
        public void StopEmit() { }

        // Stops emitting and switches the effect off once fadeTime has passed.
        public void StopSmoothly(float fadeTime)
        {
            stopTimer = fadeTime;
            if (fadeTime <= 0f) DeActive();
        }

        void Update()
        {
            ElapsedTime += Time.deltaTime;
            if (stopTimer >= 0f)
            {
                stopTimer -= Time.deltaTime;
                if (stopTimer <= 0f) DeActive();
            }
            else if (LifeTime > 0f && ElapsedTime >= LifeTime) DeActive();
        }
    }
}
