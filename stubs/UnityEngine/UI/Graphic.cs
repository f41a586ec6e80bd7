// Stand-in for UnityEngine.UI (not Unity's code): Graphic, the base of drawable UI elements: colour, rect and cross-fade tint.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color { get => m_Color; set => m_Color = value; }

        public RectTransform rectTransform
        {
            get
            {
                var rt = transform as RectTransform;
                return rt != null ? rt : gameObject.AddComponent<RectTransform>();
            }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                var cr = GetComponent<CanvasRenderer>();
                return cr != null ? cr : gameObject.AddComponent<CanvasRenderer>();
            }
        }

        protected override void Awake()
        {
            base.Awake();
            if (!(transform is RectTransform)) gameObject.AddComponent<RectTransform>();
        }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
            => CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            if (!useRGB && !useAlpha) return;
            var cr = canvasRenderer;
            var cur = cr.GetColor();
            var target = useRGB ? new Color(targetColor.r, targetColor.g, targetColor.b, cur.a) : cur;
            if (useAlpha) target.a = targetColor.a;
            if (duration <= 0f) cr.SetColor(target);
            else cr.CrossFade(target, duration, ignoreTimeScale);
        }

        public virtual void SetNativeSize() { }
    }
}
