// Stand-in for UnityEngine.InputSystem.PlayerInput and InputSystem (Unity Input System package, not available here): host-driven actions sent as "On<Action>" messages.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class PlayerInput : MonoBehaviour
    {
        private static readonly List<PlayerInput> s_All = new List<PlayerInput>();

        public InputActionAsset actions;
        public string currentControlScheme = "Keyboard";
        // "SendMessages" (to the components of this object), "BroadcastMessages" (also its children), anything else sends nothing.
        public string notificationBehavior = "SendMessages";

        private bool m_Activated;

        // Every enabled PlayerInput.
        public static ReadOnlyArray<PlayerInput> all
        {
            get
            {
                s_All.RemoveAll(p => p == null);
                return new ReadOnlyArray<PlayerInput>(s_All.ToArray());
            }
        }

        void OnEnable()
        {
            InputSystem.Init();
            if (!s_All.Contains(this)) s_All.Add(this);
            Activate();
        }

        // Actions set after AddComponent are enabled here.
        void Start() { Activate(); }

        void OnDisable()
        {
            s_All.Remove(this);
            if (m_Activated && actions != null) actions.Disable();
            m_Activated = false;
        }

        private void Activate()
        {
            if (m_Activated || actions == null) return;
            actions.Enable();
            m_Activated = true;
        }

        // Host hook (`press`/`hold`): the action is performed (phase Performed until Release, triggered this frame)
        // and "On<name>" is sent. Ignored while the action is disabled.
        public void Perform(string actionName)
        {
            var a = Find(actionName);
            if (a != null && a.Press(Vector2.zero)) Send(a);
        }

        // Perform, then release when the frame ends (InputSystem.EndFrame).
        public void Tap(string actionName)
        {
            var a = Find(actionName);
            if (a != null && a.Press(Vector2.zero)) { a.m_ReleaseAtEndOfFrame = true; Send(a); }
        }

        // Host hook (`move`): holds a value (ReadValue<Vector2>); non-zero performs and sends "On<name>", zero releases.
        public void SetValue(string actionName, Vector2 value)
        {
            var a = Find(actionName);
            if (a == null) return;
            if (value.x == 0f && value.y == 0f) { a.Release(); return; }
            if (a.Press(value)) Send(a);
        }

        public void Release(string actionName) => Find(actionName)?.Release();

        internal void TapValue(InputAction a, Vector2 value)
        {
            if (a.Press(value)) { a.m_ReleaseAtEndOfFrame = true; Send(a); }
        }

        private InputAction Find(string actionName)
        {
            if (actions == null) { Debug.LogWarning("PlayerInput has no actions asset"); return null; }
            var a = actions.FindAction(actionName);
            if (a == null) Debug.LogWarning("No input action named " + actionName);
            else Activate();
            return a;
        }

        private void Send(InputAction a)
        {
            if (!isActiveAndEnabled) return;
            Behaviour[] receivers;
            if (notificationBehavior == "SendMessages") receivers = GetComponents<Behaviour>();
            else if (notificationBehavior == "BroadcastMessages") receivers = GetComponentsInChildren<Behaviour>();
            else return;
            foreach (var b in receivers)
                if (b != null) Engine.SendMessageTo(b, "On" + a.name, null);
        }
    }

    public static class InputSystem
    {
        private static readonly List<InputAction> s_Touched = new List<InputAction>();

        static InputSystem()
        {
            Engine.Phase += phase => { if (phase == EnginePhase.EndOfFrame) EndFrame(); };
            Engine.WorldReset += () =>
            {
                s_Touched.Clear();
                InputActionRebindingExtensions.RebindingOperation.pending = null;
            };
        }

        internal static void Init() { }
        internal static void Touch(InputAction a) { if (!s_Touched.Contains(a)) s_Touched.Add(a); }

        // Host hook (`key PATH`): completes a pending rebind; otherwise taps (one frame) every enabled action of every
        // PlayerInput with a binding whose effective path is PATH. A composite part ("up", "down", "left", "right")
        // sets its direction as the action's value for that frame.
        public static void Key(string path)
        {
            var op = InputActionRebindingExtensions.RebindingOperation.pending;
            if (op != null) { op.Complete(path); return; }
            foreach (var p in all())
            {
                foreach (var a in p.actions)
                {
                    if (!a.enabled) continue;
                    foreach (var b in a.bindings)
                    {
                        if (b.isComposite || !string.Equals(b.effectivePath, path, StringComparison.OrdinalIgnoreCase)) continue;
                        if (b.isPartOfComposite) p.TapValue(a, Direction(b.name));
                        else p.Tap(a.name);
                        break;
                    }
                }
            }
        }

        private static IEnumerable<PlayerInput> all()
        {
            foreach (var p in PlayerInput.all)
                if (p != null && p.actions != null) yield return p;
        }

        private static Vector2 Direction(string part)
        {
            switch ((part ?? "").ToLowerInvariant())
            {
                case "up": return Vector2.up;
                case "down": return Vector2.down;
                case "left": return Vector2.left;
                case "right": return Vector2.right;
                default: return Vector2.zero;
            }
        }

        // Runs at each frame's end (Engine.Phase EndOfFrame): clears `triggered` and releases tapped actions.
        // Public so a host driving input without frames can call it; calling it again is harmless.
        public static void EndFrame()
        {
            var list = s_Touched.ToArray();
            s_Touched.Clear();
            foreach (var a in list) a.EndFrame();
        }
    }
}
