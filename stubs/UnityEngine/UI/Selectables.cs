// Stand-in for the Unity engine: UnityEngine.UI selectables (Selectable with navigation, Button, Toggle, InputField).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct Navigation
    {
        [Flags]
        public enum Mode
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
            Automatic = 3,
            Explicit = 4
        }

        public Mode mode;
        public Selectable selectOnUp;
        public Selectable selectOnDown;
        public Selectable selectOnLeft;
        public Selectable selectOnRight;

        public static Navigation defaultNavigation { get { return new Navigation { mode = Mode.Automatic }; } }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        // The enabled selectables, searched by automatic navigation.
        private static readonly List<Selectable> s_List = new List<Selectable>();

        [SerializeField]
        private Navigation m_Navigation = Navigation.defaultNavigation;
        [SerializeField]
        private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_List.Add(this);
        }

        protected override void OnDisable()
        {
            s_List.Remove(this);
            base.OnDisable();
        }

        // Interactable unless an enabled CanvasGroup above (or on) it is not.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
            {
                return false;
            }
            // Here every enabled CanvasGroup up to the root can veto. Unity stops climbing at a
            // group whose ignoreParentGroups is set, and this stub's CanvasGroup has no such
            // field.
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable)
                {
                    return false;
                }
            }
            return true;
        }

        // The nearest active, interactable, navigable selectable in that world direction,
        // scored as the engine does: distance along dir over squared distance.
        public Selectable FindSelectable(Vector3 dir)
        {
            Selectable best = null;
            float bestScore = float.NegativeInfinity;
            foreach (Selectable sel in s_List)
            {
                if (sel == this || sel == null || !sel.IsInteractable() || sel.m_Navigation.mode == Navigation.Mode.None)
                {
                    continue;
                }
                // Distance here is measured between the two transform positions. Unity measures
                // from the point on this rect's edge that faces dir to the centre of the other
                // selectable's rect.
                Vector3 v = sel.transform.position - transform.position;
                float dot = Vector3.Dot(dir, v);
                if (dot <= 0f)
                {
                    continue;
                }
                float score = dot / v.sqrMagnitude;
                if (score > bestScore)
                {
                    bestScore = score;
                    best = sel;
                }
            }
            return best;
        }

        private Selectable Find(Selectable explicitTarget, Navigation.Mode axis, Vector3 dir)
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit)
            {
                return explicitTarget;
            }
            // dir is used as a world direction here. Unity rotates it by this object's rotation
            // before searching, so the results differ for rotated selectables.
            return (m_Navigation.mode & axis) != 0 ? FindSelectable(dir) : null;
        }

        public virtual Selectable FindSelectableOnLeft() { return Find(m_Navigation.selectOnLeft, Navigation.Mode.Horizontal, Vector3.left); }
        public virtual Selectable FindSelectableOnRight() { return Find(m_Navigation.selectOnRight, Navigation.Mode.Horizontal, Vector3.right); }
        public virtual Selectable FindSelectableOnUp() { return Find(m_Navigation.selectOnUp, Navigation.Mode.Vertical, Vector3.up); }
        public virtual Selectable FindSelectableOnDown() { return Find(m_Navigation.selectOnDown, Navigation.Mode.Vertical, Vector3.down); }

        public virtual void OnMove(AxisEventData eventData)
        {
            Selectable target = null;
            switch (eventData.moveDir)
            {
                case MoveDirection.Left: target = FindSelectableOnLeft(); break;
                case MoveDirection.Right: target = FindSelectableOnRight(); break;
                case MoveDirection.Up: target = FindSelectableOnUp(); break;
                case MoveDirection.Down: target = FindSelectableOnDown(); break;
            }
            if (target != null && target.IsActive())
            {
                eventData.selectedObject = target.gameObject;
            }
        }

        // A left press selects this selectable.
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            // A null eventData counts as a left press here, while Unity reads eventData.button
            // without a null check. This stub also leaves out Unity's pressed state and its visual
            // transition.
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            if (IsInteractable() && m_Navigation.mode != Navigation.Mode.None && EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            }
        }

        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        private void Press()
        {
            if (IsActive() && IsInteractable())
            {
                m_OnClick.Invoke();
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // A null eventData presses the button here, while Unity reads its button and would
            // throw on null.
            if (eventData == null || eventData.button == PointerEventData.InputButton.Left)
            {
                Press();
            }
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            Press();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField]
        private bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        // Raises onValueChanged when the value changes.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn != value)
                {
                    m_IsOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        private void InternalToggle()
        {
            if (IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData == null || eventData.button == PointerEventData.InputButton.Left)
            {
                InternalToggle();
            }
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            InternalToggle();
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField]
        private string m_Text = "";
        [SerializeField]
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField]
        private Text m_TextComponent;

        // The label that shows the text (the engine writes the text into it after each change).
        public Text textComponent
        {
            get { return m_TextComponent; }
            set { m_TextComponent = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        // Raises onValueChanged when the text changes, then updates the label.
        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (m_Text != value)
                {
                    m_Text = value;
                    m_OnValueChanged.Invoke(value);
                    if (m_TextComponent != null)
                    {
                        m_TextComponent.text = m_Text;
                    }
                }
            }
        }
    }
}
