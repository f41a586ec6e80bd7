// Stand-in for UnityEngine (not Unity's code): RectTransform's UI members: anchors, pivot, sizeDelta, anchoredPosition and rect.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class RectTransform
    {
        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);

        public Vector2 anchorMin { get => m_AnchorMin; set => Relayout(() => m_AnchorMin = value); }

        public Vector2 anchorMax { get => m_AnchorMax; set => Relayout(() => m_AnchorMax = value); }

        public Vector2 sizeDelta { get => m_SizeDelta; set => Relayout(() => m_SizeDelta = value); }

        // The pivot's offset from its anchor reference point (the anchors interpolated by the pivot) in the parent's rect.
        public Vector2 anchoredPosition
        {
            get
            {
                var lp = localPosition;
                var r = AnchorReference();
                return new Vector2(lp.x - r.x, lp.y - r.y);
            }
            set
            {
                var r = AnchorReference();
                localPosition = new Vector3(r.x + value.x, r.y + value.y, localPosition.z);
            }
        }

        public Vector3 anchoredPosition3D
        {
            get { var a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
            set
            {
                var r = AnchorReference();
                localPosition = new Vector3(r.x + value.x, r.y + value.y, value.z);
            }
        }

        // In local space: size is sizeDelta plus the anchors' share of the parent's size; origin at -pivot * size.
        public Rect rect
        {
            get
            {
                var pr = ParentRect();
                float w = m_SizeDelta.x + (m_AnchorMax.x - m_AnchorMin.x) * pr.width;
                float h = m_SizeDelta.y + (m_AnchorMax.y - m_AnchorMin.y) * pr.height;
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }

        private Rect ParentRect()
        {
            var p = parent as RectTransform;
            return p != null ? p.rect : new Rect(0f, 0f, 0f, 0f);
        }

        private Vector2 AnchorReference()
        {
            var pr = ParentRect();
            float ax = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
            float ay = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
            return new Vector2(pr.x + pr.width * ax, pr.y + pr.height * ay);
        }

        // As in Unity, changing a layout value keeps the anchoredPosition of this rect and of every rect below it.
        private void Relayout(Action change)
        {
            var kept = new List<KeyValuePair<RectTransform, Vector2>>();
            Collect(this, kept);
            change();
            foreach (var k in kept) k.Key.anchoredPosition = k.Value;
        }

        private static void Collect(RectTransform rt, List<KeyValuePair<RectTransform, Vector2>> kept)
        {
            kept.Add(new KeyValuePair<RectTransform, Vector2>(rt, rt.anchoredPosition));
            for (int i = 0; i < rt.childCount; i++)
            {
                var c = rt.GetChild(i) as RectTransform;
                if (c != null) Collect(c, kept);
            }
        }
    }
}
