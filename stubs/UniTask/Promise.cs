// Stand-in for UniTask's completion sources (Cysharp UniTask, not available here): the shared state behind UniTask/UniTask<T>.
using System;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Cysharp.Threading.Tasks
{
    internal class Promise
    {
        internal enum State { Pending, Succeeded, Faulted, Canceled }

        internal State state;
        internal ExceptionDispatchInfo error;
        internal bool observed;
        Action continuation;
        internal Action moveNext; // the boxed state machine of the async method that owns this promise

        public bool IsCompleted => state != State.Pending;

        /// <summary>
        /// UniTask allows one await per task and throws on a second, but here continuations
        /// accumulate and all run; on a completed promise the new one runs at once.
        /// </summary>
        public void OnCompleted(Action c)
        {
            if (IsCompleted) c();
            else continuation += c;
        }

        public void ThrowIfFailed()
        {
            observed = true;
            if (state == State.Faulted || state == State.Canceled) error.Throw();
            if (state == State.Pending) throw new InvalidOperationException("UniTask is not completed yet.");
        }

        public void SetResult()
        {
            if (IsCompleted) return;
            state = State.Succeeded;
            Run();
        }

        public void SetCanceled(CancellationToken token) => SetException(new OperationCanceledException(token));

        public void SetException(Exception e)
        {
            if (IsCompleted) return;
            state = e is OperationCanceledException ? State.Canceled : State.Faulted;
            error = ExceptionDispatchInfo.Capture(e);
            if (continuation == null && state == State.Faulted) PlayerLoopHelper.CheckUnobserved(this);
            Run();
        }

        void Run()
        {
            var c = continuation;
            continuation = null;
            if (c == null) return;
            observed = true;
            foreach (Action a in c.GetInvocationList())
            {
                try { a(); }
                catch (Exception e) { UnityEngine.Debug.LogException(e); }
            }
        }

        internal Action Runner<TStateMachine>(ref TStateMachine sm) where TStateMachine : System.Runtime.CompilerServices.IAsyncStateMachine
        {
            if (moveNext == null)
            {
                System.Runtime.CompilerServices.IAsyncStateMachine box = sm;
                moveNext = box.MoveNext;
            }
            return moveNext;
        }

        internal void LogIfFaulted()
        {
            if (state == State.Faulted) UnityEngine.Debug.LogException(error.SourceException);
        }
    }

    internal sealed class Promise<T> : Promise
    {
        internal T result;

        public T GetResult()
        {
            ThrowIfFailed();
            return result;
        }

        public void SetResult(T value)
        {
            if (IsCompleted) return;
            result = value;
            SetResult();
        }
    }
}
