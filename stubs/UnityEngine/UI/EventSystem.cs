// Stand-in for UnityEngine.EventSystems (Unity engine, not available here): the current selection and select/deselect handlers.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public abstract class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        private static EventSystem s_Current;
        private GameObject m_CurrentSelected;
        private bool m_Selecting;

        // The last enabled EventSystem; one is created when there is none (or it was destroyed).
        public static EventSystem current
        {
            get
            {
                // Unlike Unity, where current is null while no EventSystem is enabled, a new one
                // is created here.
                if (s_Current == null)
                {
                    var go = new GameObject("EventSystem");
                    s_Current = go.AddComponent<EventSystem>();
                }
                return s_Current;
            }
            set { s_Current = value; }
        }

        public GameObject currentSelectedGameObject => m_CurrentSelected;
        public bool alreadySelecting => m_Selecting;

        protected virtual void OnEnable() { s_Current = this; }
        /// <summary>
        /// current becomes null here; Unity switches it to another enabled EventSystem if one
        /// remains.
        /// </summary>
        protected virtual void OnDisable() { if (ReferenceEquals(s_Current, this)) s_Current = null; }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (m_Selecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            if (ReferenceEquals(selected, m_CurrentSelected)) return;
            m_Selecting = true;
            try
            {
                var data = new BaseEventData(this);
                var old = m_CurrentSelected;
                if (old != null)
                    foreach (var c in Handlers<IDeselectHandler>(old)) c.OnDeselect(data);
                m_CurrentSelected = selected;
                if (selected != null)
                    foreach (var c in Handlers<ISelectHandler>(selected)) c.OnSelect(data);
            }
            finally { m_Selecting = false; }
        }

        // Handlers on active and enabled components of the object, as the event system only sends to those.
        private static List<T> Handlers<T>(GameObject go) where T : class
        {
            var list = new List<T>();
            foreach (var c in go.GetComponents<Component>())
            {
                if (!(c is T h)) continue;
                if (c is Behaviour b && !b.isActiveAndEnabled) continue;
                list.Add(h);
            }
            return list;
        }
    }
}
