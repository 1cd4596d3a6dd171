// Stand-in for Cysharp UniTask (not available here): awaitable UniTask/UniTask<T>/UniTaskVoid run on the simulated engine loop.
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public enum PlayerLoopTiming
    {
        Initialization, LastInitialization, EarlyUpdate, LastEarlyUpdate, FixedUpdate, LastFixedUpdate,
        PreUpdate, LastPreUpdate, Update, LastUpdate, PreLateUpdate, LastPreLateUpdate,
        /// <summary>
        /// TimeUpdate and LastTimeUpdate have no case in PlayerLoopHelper.ToPhase, so here they run
        /// at EndOfFrame, whereas in UniTask they belong to the start of the frame, before
        /// EarlyUpdate.
        /// </summary>
        PostLateUpdate, LastPostLateUpdate, TimeUpdate, LastTimeUpdate
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly partial struct UniTask
    {
        internal readonly Promise promise; // null: completed successfully

        internal UniTask(Promise p) { promise = p; }

        public Awaiter GetAwaiter() => new Awaiter(promise);

        public static UniTask CompletedTask => default;

        public static UniTask<T> FromResult<T>(T value) => new UniTask<T>(value);

        internal static UniTask FromException(Exception e)
        {
            var p = new Promise();
            p.SetException(e);
            return new UniTask(p);
        }

        internal static UniTask FromCanceled(CancellationToken token = default)
        {
            var p = new Promise();
            p.SetCanceled(token);
            return new UniTask(p);
        }

        public static UniTask Delay(int millisecondsDelay, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
            => DelaySeconds(millisecondsDelay / 1000.0, ignoreTimeScale, delayTiming, cancellationToken);

        public static UniTask Delay(TimeSpan delayTimeSpan, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
            => DelaySeconds(delayTimeSpan.TotalSeconds, ignoreTimeScale, delayTiming, cancellationToken);

        internal static UniTask DelaySeconds(double seconds, bool ignoreTimeScale, PlayerLoopTiming timing, CancellationToken token)
        {
            int startFrame = Time.frameCount;
            double remaining = seconds;
            return PlayerLoopHelper.Poll(timing, token, () =>
            {
                if (Time.frameCount == startFrame) return false; // the frame it started in is not counted
                remaining -= ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                return remaining <= 1e-4;
            });
        }

        public static UniTask WaitUntil(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
            => PlayerLoopHelper.Poll(timing, cancellationToken, predicate);

        public static UniTask WaitWhile(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
            => PlayerLoopHelper.Poll(timing, cancellationToken, () => !predicate());

        public static UniTask NextFrame()
        {
            int frame = Time.frameCount;
            return PlayerLoopHelper.Poll(PlayerLoopTiming.Update, default, () => Time.frameCount != frame);
        }

        public static UniTask Yield() => Yield(PlayerLoopTiming.Update);

        public static UniTask Yield(PlayerLoopTiming timing) => PlayerLoopHelper.Poll(timing, default, () => true);

        public static UniTask WaitForFixedUpdate() => PlayerLoopHelper.Poll(PlayerLoopTiming.FixedUpdate, default, () => true);

        public static UniTask WaitForEndOfFrame() => PlayerLoopHelper.Poll(EnginePhase.EndOfFrame, default, () => true);

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly Promise promise;
            internal Awaiter(Promise p) { promise = p; }
            public bool IsCompleted => promise == null || promise.IsCompleted;
            public void GetResult() => promise?.ThrowIfFailed();
            public void OnCompleted(Action continuation)
            {
                if (promise == null) continuation();
                else promise.OnCompleted(continuation);
            }
            public void UnsafeOnCompleted(Action continuation) => OnCompleted(continuation);
        }
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        internal readonly Promise<T> promise; // null: completed with value
        readonly T value;

        internal UniTask(Promise<T> p) { promise = p; value = default; }
        public UniTask(T result) { promise = null; value = result; }

        public Awaiter GetAwaiter() => new Awaiter(this);

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly UniTask<T> task;
            internal Awaiter(UniTask<T> t) { task = t; }
            public bool IsCompleted => task.promise == null || task.promise.IsCompleted;
            public T GetResult() => task.promise == null ? task.value : task.promise.GetResult();
            public void OnCompleted(Action continuation)
            {
                if (task.promise == null) continuation();
                else task.promise.OnCompleted(continuation);
            }
            public void UnsafeOnCompleted(Action continuation) => OnCompleted(continuation);
        }
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskVoidMethodBuilder))]
    public readonly struct UniTaskVoid
    {
    }

    public static class UniTaskExtensions
    {
        public static void Forget(this UniTask task) => Forget(task.promise);

        public static void Forget<T>(this UniTask<T> task) => Forget(task.promise);

        static void Forget(Promise p)
        {
            if (p == null) return;
            p.observed = true;
            p.OnCompleted(p.LogIfFaulted);
        }
    }
}
