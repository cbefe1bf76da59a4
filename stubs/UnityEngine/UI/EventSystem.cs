// Stand-in for the Unity engine: UnityEngine.EventSystems (event system, event data, input modules).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public enum MoveDirection
    {
        Left,
        Up,
        Right,
        Down,
        None
    }

    public class BaseEventData
    {
        private readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }

        public GameObject selectedObject
        {
            get { return m_EventSystem.currentSelectedGameObject; }
            set { m_EventSystem.SetSelectedGameObject(value, this); }
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left,
            Right,
            Middle
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public InputButton button { get; set; }
    }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }

        public MoveDirection moveDir { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        // Enabled systems in the order they were enabled; the last one is current.
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        private GameObject m_CurrentSelected;
        private bool m_SelectionGuard;
        private BaseInputModule m_CurrentInputModule;
        private readonly List<BaseInputModule> m_SystemInputModules = new List<BaseInputModule>();

        public static EventSystem current
        {
            get
            {
                s_Systems.RemoveAll(s => s == null);
                // The most recently enabled system is current here; in Unity the first enabled
                // system stays current until current is set, and that setter only reorders systems
                // that are already enabled.
                return s_Systems.Count > 0 ? s_Systems[s_Systems.Count - 1] : null;
            }
            set
            {
                s_Systems.Remove(value);
                if (value != null)
                {
                    s_Systems.Add(value);
                }
            }
        }

        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }
        public bool alreadySelecting { get { return m_SelectionGuard; } }

        public void UpdateModules()
        {
            m_SystemInputModules.Clear();
            foreach (BaseInputModule module in GetComponents<BaseInputModule>())
            {
                if (module.IsActive())
                {
                    m_SystemInputModules.Add(module);
                }
            }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        // Sends OnDeselect to the old selection and OnSelect to the new one.
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            try
            {
                if (selected == m_CurrentSelected)
                {
                    return;
                }
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(selected, pointer, ExecuteEvents.selectHandler);
            }
            finally
            {
                m_SelectionGuard = false;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            current = this;
        }

        protected override void OnDisable()
        {
            if (m_CurrentInputModule != null)
            {
                m_CurrentInputModule.DeactivateModule();
                m_CurrentInputModule = null;
            }
            s_Systems.Remove(this);
            base.OnDisable();
        }

        // Ticks every module, switches to the first one that wants to run, and lets it process.
        protected virtual void Update()
        {
            if (current != this)
            {
                return;
            }
            UpdateModules();
            foreach (BaseInputModule module in m_SystemInputModules)
            {
                module.UpdateModule();
            }
            // As in the engine: the first module that wants to run; otherwise keep the current one,
            // or take the first supported one when there is none.
            BaseInputModule next = m_SystemInputModules.Find(m => m.IsModuleSupported() && m.ShouldActivateModule());
            if (next == null)
            {
                next = m_SystemInputModules.Contains(m_CurrentInputModule) ? m_CurrentInputModule : m_SystemInputModules.Find(m => m.IsModuleSupported());
            }
            if (next != m_CurrentInputModule)
            {
                if (m_CurrentInputModule != null)
                {
                    m_CurrentInputModule.DeactivateModule();
                }
                m_CurrentInputModule = next;
                if (next != null)
                {
                    next.ActivateModule();
                }
            }
            if (m_CurrentInputModule != null)
            {
                m_CurrentInputModule.Process();
            }
        }
    }

    [RequireComponent(typeof(EventSystem))]
    public abstract class BaseInputModule : UIBehaviour
    {
        private BaseEventData m_BaseEventData;

        protected EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }

        public abstract void Process();

        public virtual bool IsModuleSupported() { return true; }

        public virtual bool ShouldActivateModule() { return enabled && gameObject.activeInHierarchy; }

        public virtual void ActivateModule() { }

        public virtual void DeactivateModule() { }

        public virtual void UpdateModule() { }

        protected virtual BaseEventData GetBaseEventData()
        {
            if (m_BaseEventData == null)
            {
                m_BaseEventData = new BaseEventData(eventSystem);
            }
            return m_BaseEventData;
        }
    }
}
