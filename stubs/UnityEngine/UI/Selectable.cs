// Stand-in for UnityEngine.UI (not Unity's code): Selectable, the base of interactive UI controls: interactable, selection, navigation and tint.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's Selectable, this stub has no pointer enter, exit, down or up handlers, so it
    /// never shows a highlighted or pressed state; its only transition is a colour tint, with no
    /// sprite swap or animation.
    /// </summary>
    public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler, IMoveHandler
    {
        internal static readonly List<Selectable> s_Selectables = new List<Selectable>();

        [SerializeField] private Navigation m_Navigation = Navigation.defaultNavigation;
        [SerializeField] private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] private Graphic m_TargetGraphic;
        [SerializeField] private bool m_Interactable = true;
        private bool m_TargetGraphicSet;
        private bool m_HasSelection;

        public Navigation navigation { get => m_Navigation; set => m_Navigation = value; }

        public ColorBlock colors { get => m_Colors; set { m_Colors = value; Transition(true); } }

        // Adding a Selectable in the editor points it at the Graphic on the same object; done here on first read.
        public Graphic targetGraphic
        {
            get
            {
                if (m_TargetGraphic == null && !m_TargetGraphicSet) m_TargetGraphic = GetComponent<Graphic>();
                return m_TargetGraphic;
            }
            set { m_TargetGraphic = value; m_TargetGraphicSet = true; }
        }

        public bool interactable
        {
            get => m_Interactable;
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                    EventSystem.current.SetSelectedGameObject(null);
                Transition(false);
            }
        }

        // False when this or an enclosing CanvasGroup (up to one that ignores its parents) is not interactable.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) stop = true;
                }
                if (stop) break;
            }
            return true;
        }

        public virtual void OnSelect(BaseEventData eventData) { m_HasSelection = true; Transition(false); }

        public virtual void OnDeselect(BaseEventData eventData) { m_HasSelection = false; Transition(false); }

        public virtual void OnMove(AxisEventData eventData)
        {
            switch (eventData.moveDir)
            {
                case MoveDirection.Right: Navigate(eventData, FindSelectableOnRight()); break;
                case MoveDirection.Up: Navigate(eventData, FindSelectableOnUp()); break;
                case MoveDirection.Left: Navigate(eventData, FindSelectableOnLeft()); break;
                case MoveDirection.Down: Navigate(eventData, FindSelectableOnDown()); break;
            }
        }

        private void Navigate(AxisEventData eventData, Selectable sel)
        {
            if (sel != null && sel.IsActive()) eventData.selectedObject = sel.gameObject;
        }

        public virtual Selectable FindSelectableOnLeft() => Find(m_Navigation.selectOnLeft, Navigation.Mode.Horizontal, Vector3.left);
        public virtual Selectable FindSelectableOnRight() => Find(m_Navigation.selectOnRight, Navigation.Mode.Horizontal, Vector3.right);
        public virtual Selectable FindSelectableOnUp() => Find(m_Navigation.selectOnUp, Navigation.Mode.Vertical, Vector3.up);
        public virtual Selectable FindSelectableOnDown() => Find(m_Navigation.selectOnDown, Navigation.Mode.Vertical, Vector3.down);

        private Selectable Find(Selectable explicitTarget, Navigation.Mode axis, Vector3 dir)
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit) return explicitTarget;
            if ((m_Navigation.mode & axis) == 0) return null;
            return FindSelectable(dir);
        }

        // Automatic navigation: the active, interactable Selectable lying most nearly ahead in that direction and nearest.
        public Selectable FindSelectable(Vector3 dir)
        {
            Selectable best = null;
            float bestScore = float.NegativeInfinity;
            var here = transform.position;
            foreach (var s in s_Selectables)
            {
                if (s == this || s == null || !s.IsActive() || !s.IsInteractable() || s.navigation.mode == Navigation.Mode.None) continue;
                // Measured between the two objects' positions; Unity measures from the point on
                // this rect's edge in that direction to the candidate's rect centre.
                var v = s.transform.position - here;
                float dot = Vector3.Dot(dir, v);
                if (dot <= 0f) continue;
                float score = dot / v.sqrMagnitude;
                if (score > bestScore) { bestScore = score; best = s; }
            }
            return best;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!s_Selectables.Contains(this)) s_Selectables.Add(this);
            Transition(true);
        }

        protected override void OnDisable()
        {
            // Unlike Unity, which resets the tint instantly when a Selectable is disabled, this
            // leaves the target graphic's colour as it was.
            s_Selectables.Remove(this);
            m_HasSelection = false;
            base.OnDisable();
        }

        // Colour-tint transition of the target graphic's renderer for the current state.
        private void Transition(bool instant)
        {
            var g = targetGraphic;
            if (g == null) return;
            Color c = !IsInteractable() ? m_Colors.disabledColor : m_HasSelection ? m_Colors.selectedColor : m_Colors.normalColor;
            g.CrossFadeColor(c * m_Colors.colorMultiplier, instant ? 0f : m_Colors.fadeDuration, true, true);
        }
    }
}
