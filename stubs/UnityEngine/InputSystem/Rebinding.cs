// Stand-in for UnityEngine.InputSystem.InputActionRebindingExtensions (Unity Input System package, not available here): binding overrides and an interactive rebind the host completes with its next `key` command.
using System;

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// Binding overrides write overridePath into the action's binding array; an interactive rebind
    /// makes itself the single pending operation, which Complete(path) finishes by applying that
    /// path as the override.
    /// </summary>
    public static class InputActionRebindingExtensions
    {
        public static void ApplyBindingOverride(this InputAction action, int bindingIndex, string path)
        {
            CheckIndex(action, bindingIndex);
            action.m_Bindings[bindingIndex].overridePath = path;
        }

        public static void RemoveBindingOverride(this InputAction action, int bindingIndex)
        {
            CheckIndex(action, bindingIndex);
            action.m_Bindings[bindingIndex].overridePath = null;
        }

        public static RebindingOperation PerformInteractiveRebinding(this InputAction action, int bindingIndex = -1)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            if (bindingIndex >= 0) CheckIndex(action, bindingIndex);
            return new RebindingOperation(action, bindingIndex < 0 ? 0 : bindingIndex);
        }

        private static void CheckIndex(InputAction action, int bindingIndex)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            if (bindingIndex < 0 || bindingIndex >= action.m_Bindings.Length)
                throw new ArgumentOutOfRangeException(nameof(bindingIndex), "Binding index " + bindingIndex + " out of range for action " + action.name);
        }

        public sealed class RebindingOperation : IDisposable
        {
            // The started operation waiting for a control (the host's `key PATH` completes it through InputSystem.Key).
            public static RebindingOperation pending;

            private readonly InputAction m_Action;
            private readonly int m_BindingIndex;
            private Action<RebindingOperation> m_OnCancel;
            private Action<RebindingOperation> m_OnComplete;
            private bool m_Started, m_Completed, m_Canceled;

            internal RebindingOperation(InputAction action, int bindingIndex)
            {
                m_Action = action;
                m_BindingIndex = bindingIndex;
            }

            public InputAction action => m_Action;
            public int bindingIndex => m_BindingIndex;
            public bool started => m_Started;
            public bool completed => m_Completed;

            public RebindingOperation OnCancel(Action<RebindingOperation> callback) { m_OnCancel = callback; return this; }
            public RebindingOperation OnComplete(Action<RebindingOperation> callback) { m_OnComplete = callback; return this; }

            public RebindingOperation Start()
            {
                if (m_Started) return this;
                m_Started = true;
                pending = this;
                return this;
            }

            public void Cancel()
            {
                if (!m_Started || m_Completed || m_Canceled) return;
                m_Canceled = true;
                if (pending == this) pending = null;
                m_OnCancel?.Invoke(this);
            }

            // Host hook: the control at `path` was pressed; it becomes the binding's override.
            public void Complete(string path)
            {
                if (!m_Started || m_Completed || m_Canceled) return;
                m_Completed = true;
                if (pending == this) pending = null;
                m_Action.ApplyBindingOverride(m_BindingIndex, path);
                m_OnComplete?.Invoke(this);
            }

            public void Dispose()
            {
                if (pending == this) pending = null;
                m_OnCancel = null;
                m_OnComplete = null;
            }
        }
    }
}
