// Stand-in for UnityEngine.Events (Unity engine, not available here): UnityAction delegates and UnityEvent listener lists.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        private List<Delegate> m_Listeners = new List<Delegate>();
        // The component this event belongs to; a clone that still shares its original's event takes a copy (see Own).
        private object m_Owner;

        protected void AddDelegate(Delegate d) { if (d != null) Listeners.Add(d); }
        protected void RemoveDelegate(Delegate d) { if (d != null) Listeners.Remove(d); }
        protected Delegate[] Snapshot() => Listeners.ToArray();
        private List<Delegate> Listeners => m_Listeners ??= new List<Delegate>();

        // Returns the event owned by `self`: an event still shared with the object it was cloned from is copied
        // (with the same listeners, as a scene's wired listeners are copied by Instantiate).
        internal static T Own<T>(ref T ev, object self) where T : UnityEventBase, new()
        {
            if (ev == null) { ev = new T(); ev.m_Owner = self; return ev; }
            if (!ReferenceEquals(ev.m_Owner, self))
            {
                if (ev.m_Owner != null)
                {
                    var copy = new T();
                    copy.Listeners.AddRange(ev.Listeners);
                    ev = copy;
                }
                ev.m_Owner = self;
            }
            return ev;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddDelegate(call);
        public void RemoveListener(UnityAction call) => RemoveDelegate(call);
        public void Invoke()
        {
            foreach (var d in Snapshot()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddDelegate(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveDelegate(call);
        public void Invoke(T0 arg0)
        {
            foreach (var d in Snapshot()) ((UnityAction<T0>)d)(arg0);
        }
    }
}
