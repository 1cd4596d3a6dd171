// Stand-in for UnityEngine.InputSystem actions (Unity Input System package, not available here): an actions asset read from JSON, actions with phase/value, bindings with overrides.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// Holds input actions parsed from a JSON asset, each owning a binding array whose entries keep
    /// their owner and index so a composite head can list the parts after it; actions move between
    /// Disabled, Waiting and Performed as the host presses and releases them, and triggered lasts
    /// until the frame's EndFrame.
    /// </summary>
    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }
    public enum InputActionType { Value, Button, PassThrough }

    public struct ReadOnlyArray<TValue> : IReadOnlyList<TValue>
    {
        private readonly TValue[] m_Array;
        public ReadOnlyArray(TValue[] array) { m_Array = array; }
        public int Count => m_Array?.Length ?? 0;
        public TValue this[int index]
        {
            get
            {
                if (index < 0 || index >= Count) throw new ArgumentOutOfRangeException(nameof(index));
                return m_Array[index];
            }
        }
        public TValue[] ToArray() => m_Array == null ? new TValue[0] : (TValue[])m_Array.Clone();
        public IEnumerator<TValue> GetEnumerator()
        {
            for (int i = 0; i < Count; i++) yield return m_Array[i];
        }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public struct InputBinding
    {
        public string name { get; set; }
        public string path { get; set; }
        public string overridePath { get; set; }
        public string groups { get; set; }
        public string action { get; set; }
        public bool isComposite { get; set; }
        public bool isPartOfComposite { get; set; }
        public string effectivePath => overridePath ?? path;

        // The action holding this binding and its index there (for a composite head's part names).
        internal InputAction m_Owner;
        internal int m_Index;

        // Readable control name: "<Keyboard>/leftArrow" → "Left Arrow"; a composite gives its parts, "W/S/A/D".
        public string ToDisplayString()
        {
            if (isComposite && m_Owner != null)
            {
                var parts = new List<string>();
                var all = m_Owner.m_Bindings;
                for (int i = m_Index + 1; i < all.Length && all[i].isPartOfComposite; i++)
                    parts.Add(DisplayName(all[i].effectivePath));
                return string.Join("/", parts);
            }
            return DisplayName(effectivePath);
        }

        /// <summary>
        /// Names come from the path text alone, unlike Unity, which takes each control's display
        /// name from its device layout, so the two can differ.
        /// </summary>
        internal static string DisplayName(string path)
        {
            if (string.IsNullOrEmpty(path)) return "";
            int close = path.IndexOf('>');
            string rest = close >= 0 ? path.Substring(close + 1) : path;
            var segments = rest.Split('/', StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < segments.Length; i++) segments[i] = Humanize(segments[i]);
            return string.Join("/", segments);
        }

        private static string Humanize(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (i == 0) { sb.Append(char.ToUpperInvariant(c)); continue; }
                if (char.IsUpper(c) && !char.IsUpper(s[i - 1])) sb.Append(' ');
                sb.Append(c);
            }
            return sb.ToString();
        }

        public override string ToString() => (action ?? "") + ":" + effectivePath;
    }

    public class InputAction
    {
        private readonly string m_Name;
        private readonly InputActionType m_Type;
        internal InputBinding[] m_Bindings = new InputBinding[0];
        internal string m_MapName;
        private InputActionPhase m_Phase = InputActionPhase.Disabled;
        private bool m_Triggered;
        private Vector2 m_Vector;
        internal bool m_ReleaseAtEndOfFrame;

        public InputAction(string name = null, InputActionType type = InputActionType.Value)
        {
            m_Name = name;
            m_Type = type;
        }

        public string name => m_Name;
        public InputActionType type => m_Type;
        public ReadOnlyArray<InputBinding> bindings => new ReadOnlyArray<InputBinding>(m_Bindings);
        public InputActionPhase phase => m_Phase;
        public bool enabled => m_Phase != InputActionPhase.Disabled;
        // True only during the frame the action was performed (until InputSystem.EndFrame).
        public bool triggered => m_Triggered;

        public void Enable()
        {
            if (m_Phase == InputActionPhase.Disabled) m_Phase = InputActionPhase.Waiting;
        }

        public void Disable()
        {
            m_Phase = InputActionPhase.Disabled;
            m_Triggered = false;
            m_Vector = Vector2.zero;
            m_ReleaseAtEndOfFrame = false;
        }

        // Vector2: the value held (Move); float: 1 while a button is performed (or the vector's length); bool: performed.
        public TValue ReadValue<TValue>() where TValue : struct
        {
            // Unlike Unity, a read whose type doesn't match the action's value doesn't throw: a
            // float read of a vector gives its length, and a type other than Vector2, float or
            // bool gives its default.
            object v = default(TValue);
            bool performed = m_Phase == InputActionPhase.Performed;
            if (typeof(TValue) == typeof(Vector2)) v = enabled ? m_Vector : Vector2.zero;
            else if (typeof(TValue) == typeof(float))
            {
                float len = (float)Math.Sqrt(m_Vector.x * m_Vector.x + m_Vector.y * m_Vector.y);
                v = len > 0f ? len : (performed ? 1f : 0f);
            }
            else if (typeof(TValue) == typeof(bool)) v = performed;
            return (TValue)v;
        }

        internal bool Press(Vector2 value)
        {
            if (!enabled) return false;
            m_Vector = value;
            m_Phase = InputActionPhase.Performed;
            m_Triggered = true;
            InputSystem.Touch(this);
            return true;
        }

        internal void Release()
        {
            if (!enabled) return;
            m_Vector = Vector2.zero;
            m_Phase = InputActionPhase.Waiting;
            m_ReleaseAtEndOfFrame = false;
        }

        internal void EndFrame()
        {
            m_Triggered = false;
            if (m_ReleaseAtEndOfFrame) Release();
        }

        internal void SetBindings(List<InputBinding> list)
        {
            m_Bindings = list.ToArray();
            for (int i = 0; i < m_Bindings.Length; i++)
            {
                m_Bindings[i].m_Owner = this;
                m_Bindings[i].m_Index = i;
            }
        }

        public override string ToString() => (m_MapName != null ? m_MapName + "/" : "") + m_Name;
    }

    public class InputActionAsset : ScriptableObject, IEnumerable<InputAction>
    {
        private readonly List<InputAction> m_Actions = new List<InputAction>();

        // JSON (the .inputactions layout): { "maps":[{ "name":"Player", "actions":[{"name":"Move","type":"Value"}],
        //   "bindings":[{"action":"Move","path":"2DVector","isComposite":true},
        //               {"action":"Move","name":"up","path":"<Keyboard>/w","groups":"Keyboard","isPartOfComposite":true}] }],
        //   "controlSchemes":[{"name":"Keyboard"}] }  — unknown keys are ignored; binding order per action is kept.
        public static InputActionAsset FromJson(string json)
        {
            var asset = CreateInstance<InputActionAsset>();
            asset.LoadFromJson(json);
            return asset;
        }

        public void LoadFromJson(string json)
        {
            m_Actions.Clear();
            var root = JObject.Parse(json);
            if (root["name"] != null) name = (string)root["name"];
            if (!(root["maps"] is JArray maps)) return;
            // The controlSchemes array, which Unity reads into the asset, is skipped here.
            foreach (var map in maps)
            {
                string mapName = (string)map["name"];
                var actions = new List<InputAction>();
                var bindingLists = new Dictionary<InputAction, List<InputBinding>>();
                if (map["actions"] is JArray actionArray)
                    foreach (var a in actionArray)
                    {
                        var type = InputActionType.Value;
                        if (a["type"] != null) Enum.TryParse((string)a["type"], true, out type);
                        var action = new InputAction((string)a["name"], type) { m_MapName = mapName };
                        actions.Add(action);
                        bindingLists[action] = new List<InputBinding>();
                    }
                if (map["bindings"] is JArray bindingArray)
                    foreach (var b in bindingArray)
                    {
                        string actionName = (string)b["action"];
                        // A binding naming an action the map doesn't have is dropped here, whereas
                        // Unity keeps it among the map's bindings.
                        var action = actions.Find(x => string.Equals(x.name, actionName, StringComparison.OrdinalIgnoreCase));
                        if (action == null) continue;
                        bindingLists[action].Add(new InputBinding
                        {
                            name = (string)b["name"] ?? "",
                            path = (string)b["path"] ?? "",
                            groups = (string)b["groups"] ?? "",
                            action = action.name,
                            isComposite = (bool?)b["isComposite"] ?? false,
                            isPartOfComposite = (bool?)b["isPartOfComposite"] ?? false,
                        });
                    }
                foreach (var action in actions) action.SetBindings(bindingLists[action]);
                m_Actions.AddRange(actions);
            }
        }

        public InputAction this[string actionNameOrId] => FindAction(actionNameOrId, true);

        /// <summary>
        /// Only names match; an action ID never does, unlike Unity, which also accepts the action's
        /// ID string.
        /// </summary>
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            if (actionNameOrId != null)
            {
                string mapName = null, actionName = actionNameOrId;
                int slash = actionNameOrId.IndexOf('/');
                if (slash >= 0) { mapName = actionNameOrId.Substring(0, slash); actionName = actionNameOrId.Substring(slash + 1); }
                foreach (var a in m_Actions)
                {
                    if (!string.Equals(a.name, actionName, StringComparison.OrdinalIgnoreCase)) continue;
                    if (mapName != null && !string.Equals(a.m_MapName, mapName, StringComparison.OrdinalIgnoreCase)) continue;
                    return a;
                }
            }
            if (throwIfNotFound) throw new KeyNotFoundException("Cannot find action '" + actionNameOrId + "' in '" + name + "'");
            return null;
        }

        public void Enable() { foreach (var a in m_Actions) a.Enable(); }
        public void Disable() { foreach (var a in m_Actions) a.Disable(); }

        public IEnumerator<InputAction> GetEnumerator() => m_Actions.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
