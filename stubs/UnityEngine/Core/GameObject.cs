// Stand-in for UnityEngine.GameObject (Unity engine, not available here): components, activation, tags, layers, finds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformComponent;
        internal bool selfActive = true;
        internal bool asset;

        public int layer;
        /// <summary>
        /// Any string is accepted here, whereas setting an undefined tag on a Unity GameObject
        /// throws.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            bool rect = types.Any(t => t.Name == "RectTransform");
            transformComponent = rect ? (Transform)Activator.CreateInstance(types.First(t => t.Name == "RectTransform")) : new Transform();
            Attach(transformComponent);
            Engine.Register(this);
            foreach (var t in types) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        public Transform transform { get { return transformComponent; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return selfActive; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (var t = transformComponent; t != null; t = t.parentTransform)
                {
                    if (!t.owner.selfActive || t.owner.asset) return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            bool wasActive = activeInHierarchy;
            selfActive = value;
            bool nowActive = activeInHierarchy;
            if (wasActive && !nowActive) Engine.Deactivated(this);
            else if (!wasActive && nowActive) Engine.Activated(this);
        }

        /// <summary>
        /// An undefined tag simply compares false here, whereas Unity reports that the tag is not
        /// defined.
        /// </summary>
        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(transformComponent)) return transformComponent;
                var replaced = (Transform)Activator.CreateInstance(type, true);
                transformComponent.HandOverTo(replaced);
                components[components.IndexOf(transformComponent)] = replaced;
                replaced.owner = this;
                transformComponent = replaced;
                return replaced;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>() { foreach (var c in components) if (c is T t && !c.destroyed) return t; return default(T); }
        public Component GetComponent(Type type) { foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c; return null; }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var found = new List<Component>();
            Collect(this, type, includeInactive, found);
            return found.ToArray();
        }
        private static void Collect(GameObject go, Type type, bool includeInactive, List<Component> found)
        {
            // Stops only at objects whose own active flag is off, so components on a self-active
            // object under an inactive parent are still found; Unity, with includeInactive false,
            // skips every object that is not active in the hierarchy.
            if (!includeInactive && !go.selfActive) return;
            foreach (var c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
            foreach (var child in go.transformComponent.children) Collect(child.owner, type, includeInactive, found);
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transformComponent; t != null; t = t.parentTransform)
            {
                var c = t.owner.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (var c in components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed && Engine.SendMessageTo(c, methodName, value)) received = true;
            }
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }

        public static GameObject Find(string name)
        {
            foreach (var go in Engine.AllGameObjects) if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }
    }
}
