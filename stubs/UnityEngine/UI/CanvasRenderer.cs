// Stand-in for UnityEngine (not Unity's code): CanvasRenderer, the tint a Graphic's CrossFadeColor fades (kept apart from Graphic.color, as in Unity).
namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        private Color m_From = Color.white, m_To = Color.white;
        private float m_Start, m_Duration;
        private bool m_Unscaled;

        private float Now => m_Unscaled ? Time.unscaledTime : Time.time;

        // The fade is worked out from the clock when read, so no frame hook is needed.
        public Color GetColor()
        {
            if (m_Duration <= 0f) return m_To;
            return Color.Lerp(m_From, m_To, Mathf.Clamp01((Now - m_Start) / m_Duration));
        }

        public void SetColor(Color color) { m_From = m_To = color; m_Duration = 0f; }

        internal void CrossFade(Color target, float duration, bool ignoreTimeScale)
        {
            m_From = GetColor();
            m_Unscaled = ignoreTimeScale;
            m_Start = Now;
            m_To = target;
            m_Duration = duration;
        }
    }
}
