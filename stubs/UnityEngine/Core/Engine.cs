// Stand-in for the Unity engine's player loop (not available here): owns the world, simulated time, lifecycle messages,
// SendMessage, Instantiate cloning, delayed Destroy and scene loads. The host and the tests drive it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public enum EnginePhase { EarlyUpdate, FixedUpdate, Physics, PreUpdate, Update, PreLateUpdate, LateUpdate, EndOfFrame }

    public static class Engine
    {
        public const float FrameTime = 0.02f;
        public static int frameCount;
        public static event Action<EnginePhase> Phase;
        public static event Action WorldReset;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<Type, int> executionOrder = new Dictionary<Type, int>();
        private static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        private static int loading;
        private static float fixedAccumulator;
        internal static bool inFixedUpdate;
        private static readonly LoopContext context = new LoopContext();

        static Engine() { SynchronizationContext.SetSynchronizationContext(context); }

        public static IEnumerable<GameObject> AllGameObjects { get { return objects.Where(o => !o.destroyed).ToList(); } }
        public static void SetExecutionOrder(Type type, int order) { executionOrder[type] = order; }
        internal static void Register(GameObject go) { objects.Add(go); }

        // Objects made between BeginLoad and EndLoad get Awake/OnEnable only at EndLoad, after every field is set,
        // as when the engine loads a scene file. A prefab is kept out of the world: it is only cloned.
        public static void BeginLoad() { loading++; }
        public static void EndLoad()
        {
            if (--loading > 0) return;
            var all = new List<Component>();
            foreach (var go in objects.ToList()) if (go.activeInHierarchy) all.AddRange(go.components);
            foreach (var c in all.OrderBy(Order)) Wake(c);
        }
        public static GameObject Prefab(string name, params Type[] types)
        {
            var go = new GameObject(name, types);
            go.asset = true;
            return go;
        }
        private static int Order(Component c) { return executionOrder.TryGetValue(c.GetType(), out var o) ? o : 0; }

        // ---------- lifecycle ----------
        private static void Wake(Component c)
        {
            if (c.destroyed || !c.owner.activeInHierarchy) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !b.enableCalled && c.owner.activeInHierarchy && !c.destroyed)
            {
                b.enableCalled = true;
                Call(c, "OnEnable");
            }
        }
        internal static void Added(Component c) { if (loading == 0 && c.owner.activeInHierarchy) Wake(c); }
        internal static void Activated(GameObject go)
        {
            if (loading > 0) return;
            foreach (var c in Subtree(go).Where(o => o.activeInHierarchy).SelectMany(o => o.components.ToList()).ToList()) Wake(c);
        }
        internal static void Deactivated(GameObject go)
        {
            foreach (var o in Subtree(go))
            {
                foreach (var c in o.components.ToList())
                {
                    if (c is Behaviour b && b.enableCalled) { b.enableCalled = false; Call(c, "OnDisable"); }
                }
                foreach (var co in coroutines) if (co.owner != null && co.owner.owner == o) co.done = true;
            }
        }
        internal static void EnabledChanged(Behaviour b)
        {
            if (b.enabled && !b.enableCalled && b.awoken && b.owner.activeInHierarchy) { b.enableCalled = true; Call(b, "OnEnable"); }
            else if (b.enabled && !b.awoken && loading == 0 && b.owner.activeInHierarchy) Wake(b);
            else if (!b.enabled && b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable"); }
        }
        private static List<GameObject> Subtree(GameObject go)
        {
            var list = new List<GameObject>();
            void Walk(Transform t) { list.Add(t.owner); foreach (var c in t.children.ToList()) Walk(c); }
            Walk(go.transform);
            return list;
        }

        // ---------- messages ----------
        private static MethodInfo Find(Type type, string name, bool withArg)
        {
            var key = (type, name, withArg);
            if (methods.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                var declared = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition).ToList();
                if (declared.Count == 0) continue;
                m = (withArg ? declared.FirstOrDefault(x => x.GetParameters().Length == 1) : null) ?? declared.FirstOrDefault(x => x.GetParameters().Length == 0) ?? declared[0];
                break;
            }
            methods[key] = m;
            return m;
        }
        private static void Call(Component c, string name)
        {
            var m = Find(c.GetType(), name, false);
            if (m == null || m.GetParameters().Length != 0) return;
            object result = Invoke(m, c, null);
            if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
        }
        public static bool SendMessageTo(Component c, string name, object arg)
        {
            var m = Find(c.GetType(), name, arg != null);
            if (m == null) return false;
            var ps = m.GetParameters();
            if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg)) return false;
            object result = Invoke(m, c, ps.Length == 1 ? new[] { arg } : null);
            if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
            return true;
        }
        private static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }
        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---------- the frame ----------
        public static void Run(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Frame();
        }
        public static void Frame()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            frameCount++;
            Time.frameCount = frameCount;
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += FrameTime;
            // Real time is simulated here: realtimeSinceStartup grows by exactly FrameTime each
            // frame, whereas Unity reads the system clock.
            Time.realtimeSinceStartup += FrameTime;
            StartPending();
            Raise(EnginePhase.EarlyUpdate);
            fixedAccumulator += Time.deltaTime;
            int steps = 0;
            // At most ten fixed steps run per frame, and any time left in the accumulator is then
            // dropped; Unity instead limits catch-up through Time.maximumDeltaTime.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && steps < 10)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                steps++;
                inFixedUpdate = true;
                float dt = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                EachLive("FixedUpdate");
                Raise(EnginePhase.FixedUpdate);
                Guard(Physics.Step);
                Raise(EnginePhase.Physics);
                Time.deltaTime = dt;
                inFixedUpdate = false;
            }
            if (steps == 10) fixedAccumulator = 0f;
            StartPending();
            Raise(EnginePhase.PreUpdate);
            EachLive("Update");
            Raise(EnginePhase.Update);
            context.RunPending();
            RunCoroutines();
            Raise(EnginePhase.PreLateUpdate);
            EachLive("LateUpdate");
            Raise(EnginePhase.LateUpdate);
            // OnGUI is called once per frame with no GUI event here, whereas Unity may call it
            // several times per frame, once for each event such as layout and repaint.
            EachLive("OnGUI");
            Raise(EnginePhase.EndOfFrame);
            ProcessDestroys();
            SceneManagement.SceneManager.ProcessPending();
        }
        private static void Raise(EnginePhase phase) { Guard(() => Phase?.Invoke(phase)); }
        /// <summary>
        /// Start, FixedUpdate, Update, LateUpdate and OnGUI follow this list, which is in object
        /// creation order and then component order, so SetExecutionOrder has no effect on them and
        /// only sorts Awake and OnEnable at EndLoad and Instantiate; Unity applies script execution
        /// order to these updates too.
        /// </summary>
        private static List<Behaviour> Live()
        {
            var list = new List<Behaviour>();
            foreach (var go in objects.ToList())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.components) if (c is Behaviour b && b.enabled && b.awoken && !b.destroyed) list.Add(b);
            }
            return list;
        }
        private static void StartPending()
        {
            foreach (var b in Live()) if (!b.started && b.isActiveAndEnabled && !b.destroyed) { b.started = true; Call(b, "Start"); }
        }
        private static void EachLive(string message)
        {
            foreach (var b in Live())
            {
                if (b.destroyed || !b.isActiveAndEnabled || !b.started) continue;
                Call(b, message);
            }
        }

        // ---------- coroutines ----------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }
        private static void RunCoroutines()
        {
            foreach (var co in coroutines.ToList())
            {
                // A coroutine started earlier in this same frame, for instance during Update, is
                // stepped again here, so a yield null can resume in the frame it started; Unity
                // waits for the next frame.
                if (co.done || !Waiting(co)) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }
        private static bool Waiting(Coroutine co)
        {
            switch (co.wait)
            {
                case null: return false;
                case WaitForSeconds: return Time.time < co.waitUntil;
                case WaitForSecondsRealtime: return Time.unscaledTime < co.waitUntil;
                case Coroutine other: return !other.done;
                case IEnumerator: return false;
                // WaitForEndOfFrame, WaitForFixedUpdate and any other YieldInstruction land here
                // and resume on the next coroutine pass, which runs after Update; Unity resumes
                // them at end of frame or after the fixed step.
                default: return false;
            }
        }
        private static void Step(Coroutine co)
        {
            while (!co.done)
            {
                if (co.owner == null || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; return; }
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; return; }
                    continue;
                }
                var current = top.Current;
                co.wait = current;
                if (current is WaitForSeconds ws) co.waitUntil = Time.time + ws.seconds;
                else if (current is WaitForSecondsRealtime wr) co.waitUntil = Time.unscaledTime + wr.seconds;
                else if (current is IEnumerator nested && !(current is Coroutine)) { co.stack.Push(nested); co.wait = null; continue; }
                return;
            }
        }

        // ---------- destruction ----------
        internal static void QueueDestroy(Object obj, float time) { destroyQueue.Add((obj, time)); }
        private static void ProcessDestroys()
        {
            var due = destroyQueue.Where(d => d.time <= Time.time + 1e-5f).ToList();
            destroyQueue.RemoveAll(d => d.time <= Time.time + 1e-5f);
            foreach (var d in due) if (d.obj) DestroyNow(d.obj);
        }
        internal static void DestroyNow(Object obj)
        {
            // Any other Object, such as a ScriptableObject, is only flagged as destroyed and gets
            // no OnDisable or OnDestroy here, unlike in Unity.
            if (obj is GameObject go) DestroyObject(go, true);
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyObject(c.owner, true); return; }
                if (c is Behaviour b && b.enableCalled) { b.enableCalled = false; Call(c, "OnDisable"); }
                if (c.awoken) Call(c, "OnDestroy");
                c.destroyed = true;
                c.owner.components.Remove(c);
            }
            else if (obj != null) obj.destroyed = true;
        }
        private static void DestroyObject(GameObject go, bool callbacks)
        {
            if (go.destroyed) return;
            var tree = Subtree(go);
            if (callbacks && go.activeInHierarchy)
            {
                foreach (var o in tree)
                    foreach (var c in o.components.ToList())
                        if (c is Behaviour b && b.enableCalled) { b.enableCalled = false; Call(c, "OnDisable"); }
            }
            foreach (var o in tree)
            {
                if (callbacks) foreach (var c in o.components.ToList()) if (c.awoken && !c.destroyed) Call(c, "OnDestroy");
                foreach (var c in o.components) c.destroyed = true;
                o.destroyed = true;
            }
            if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
            objects.RemoveAll(o => o.destroyed);
        }
        internal static void DestroyScene()
        {
            foreach (var go in objects.ToList())
                if (!go.destroyed && go.transform.parentTransform == null) DestroyObject(go, true);
            destroyQueue.Clear();
        }

        public static void Reset()
        {
            foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            objects.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            context.Clear();
            loading = 0;
            frameCount = 0;
            fixedAccumulator = 0f;
            Time.ResetClock();
            SynchronizationContext.SetSynchronizationContext(context);
            SceneManagement.SceneManager.ResetScenes();
            Guard(Physics.ResetState);
            Guard(() => WorldReset?.Invoke());
        }

        // ---------- Instantiate ----------
        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                var soMap = new Dictionary<object, object>();
                CopyFields(so, copy, typeof(Object), soMap);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            var source = original is Component comp ? comp.owner : (GameObject)original;
            var map = new Dictionary<object, object>();
            var pairs = new List<(Component, Component)>();
            loading++;
            GameObject root;
            try
            {
                root = CloneObject(source, map, pairs);
                foreach (var (from, to) in pairs) CopyComponent(from, to, map);
                root.name = source.name + "(Clone)";
                root.asset = false;
                var t = root.transform;
                if (parent != null)
                {
                    t.parentTransform = parent;
                    parent.children.Add(t);
                }
                if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
                else if (parent != null && worldSpace) { t.position = source.transform.position; t.rotation = source.transform.rotation; }
            }
            finally { loading--; }
            if (loading == 0 && root.activeInHierarchy)
                foreach (var c in Subtree(root).Where(o => o.activeInHierarchy).SelectMany(o => o.components.ToList()).OrderBy(Order).ToList()) Wake(c);
            return original is Component ? (Object)map[original] : root;
        }
        private static GameObject CloneObject(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, src.transform.GetType() == typeof(Transform) ? new Type[0] : new[] { src.transform.GetType() });
            go.selfActive = src.selfActive;
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            map[src.transform] = go.transform;
            pairs.Add((src.transform, go.transform));
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in src.transform.children)
            {
                var cc = CloneObject(child.owner, map, pairs);
                cc.transform.parentTransform = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }
        private static void CopyComponent(Component from, Component to, Dictionary<object, object> map)
        {
            if (from is Transform ft)
            {
                var tt = (Transform)to;
                tt.localPosition = ft.localPosition; tt.localRotation = ft.localRotation; tt.localScale = ft.localScale;
                CopyFields(from, to, typeof(Transform), map);
                return;
            }
            if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
            CopyFields(from, to, typeof(MonoBehaviour), map);
        }
        private static bool IsCore(Type t) { return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(GameObject) || t == typeof(ScriptableObject) || t == typeof(object) || t == typeof(ValueType); }
        /// <summary>
        /// Copies every instance field declared below the core classes, whether public or private
        /// and whether or not it is marked SerializeField or NonSerialized. Unity's Instantiate
        /// carries over only serialized fields and leaves the rest as the clone's constructor and
        /// field initializers set them.
        /// </summary>
        private static void CopyFields(object from, object to, Type stop, Dictionary<object, object> map)
        {
            for (var t = from.GetType(); t != null && !IsCore(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, CloneValue(f.GetValue(from), map));
        }
        private static object CloneValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || v is string || v is Delegate || type == typeof(decimal)) return v;
            if (type.IsValueType)
            {
                if (!type.Namespace?.StartsWith("UnityEngine") ?? true) return v;
                object boxed = v;
                CopyFields(v, boxed, typeof(ValueType), map);
                return boxed;
            }
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                map[v] = copy;
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CloneValue(arr.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                map[v] = list;
                foreach (var e in (IList)v) list.Add(CloneValue(e, map));
                return list;
            }
            // Dictionaries are copied here, although Unity does not serialize them, so a Unity
            // clone keeps only what its own field initializers build.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var dict = (IDictionary)Activator.CreateInstance(type);
                map[v] = dict;
                foreach (DictionaryEntry e in (IDictionary)v) dict[e.Key] = CloneValue(e.Value, map);
                return dict;
            }
            bool serializable = type.IsSerializable || (type.Namespace?.StartsWith("UnityEngine") ?? false);
            // Instances of classes that are not serializable, and those outside UnityEngine, are
            // shared between the original and the clone here; Unity does not copy such fields at
            // all.
            if (!serializable || type.Namespace?.StartsWith("System") == true) return v;
            var clone = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            map[v] = clone;
            CopyFields(v, clone, typeof(object), map);
            return clone;
        }

        // Continuations of async void methods and exceptions they raise come back to the loop.
        private class LoopContext : SynchronizationContext
        {
            private readonly Queue<(SendOrPostCallback, object)> pending = new Queue<(SendOrPostCallback, object)>();
            public override void Post(SendOrPostCallback d, object state) { pending.Enqueue((d, state)); }
            public override void Send(SendOrPostCallback d, object state) { d(state); }
            public override SynchronizationContext CreateCopy() { return this; }
            public void RunPending()
            {
                int n = pending.Count;
                for (int i = 0; i < n; i++) { var (d, s) = pending.Dequeue(); Guard(() => d(s)); }
            }
            public void Clear() { pending.Clear(); }
        }
    }
}
