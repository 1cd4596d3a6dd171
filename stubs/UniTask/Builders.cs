// Stand-in for UniTask's async method builders (Cysharp UniTask, not available here): let `async UniTask`, `async UniTask<T>` and `async UniTaskVoid` methods compile and run.
using System;
using System.Runtime.CompilerServices;

namespace Cysharp.Threading.Tasks
{
    public struct AsyncUniTaskMethodBuilder
    {
        Promise promise;

        public static AsyncUniTaskMethodBuilder Create() => new AsyncUniTaskMethodBuilder { promise = new Promise() };
        public UniTask Task => new UniTask(promise);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();
        public void SetStateMachine(IAsyncStateMachine stateMachine) { }
        public void SetResult() => promise.SetResult();
        public void SetException(Exception exception) => promise.SetException(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
            => awaiter.OnCompleted(promise.Runner(ref stateMachine));

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
            => awaiter.UnsafeOnCompleted(promise.Runner(ref stateMachine));
    }

    public struct AsyncUniTaskMethodBuilder<T>
    {
        Promise<T> promise;

        public static AsyncUniTaskMethodBuilder<T> Create() => new AsyncUniTaskMethodBuilder<T> { promise = new Promise<T>() };
        public UniTask<T> Task => new UniTask<T>(promise);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();
        public void SetStateMachine(IAsyncStateMachine stateMachine) { }
        public void SetResult(T result) => promise.SetResult(result);
        public void SetException(Exception exception) => promise.SetException(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
            => awaiter.OnCompleted(promise.Runner(ref stateMachine));

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
            => awaiter.UnsafeOnCompleted(promise.Runner(ref stateMachine));
    }

    // Nobody awaits a UniTaskVoid: an exception escaping it is logged (cancellation is ignored).
    public struct AsyncUniTaskVoidMethodBuilder
    {
        Promise runner;

        public static AsyncUniTaskVoidMethodBuilder Create() => new AsyncUniTaskVoidMethodBuilder { runner = new Promise() };
        public UniTaskVoid Task => default;
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();
        public void SetStateMachine(IAsyncStateMachine stateMachine) { }
        public void SetResult() { }
        public void SetException(Exception exception)
        {
            if (!(exception is OperationCanceledException)) UnityEngine.Debug.LogException(exception);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
            => awaiter.OnCompleted(runner.Runner(ref stateMachine));

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
            => awaiter.UnsafeOnCompleted(runner.Runner(ref stateMachine));
    }
}
