// Stand-in for UniTask's player-loop scheduler (Cysharp UniTask, not available here): queued waits polled from the simulated engine loop, no threads.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public static class PlayerLoopHelper
    {
        static bool hooked;
        static int generation;
        static readonly Dictionary<EnginePhase, List<Func<bool>>> waits = new Dictionary<EnginePhase, List<Func<bool>>>();
        static List<Promise> unobserved = new List<Promise>();

        // Idempotent; called whenever something is queued. (async void continuations go through the core's SynchronizationContext.)
        public static void EnsureHooked()
        {
            if (hooked) return;
            hooked = true;
            Engine.Phase += OnPhase;
            Engine.WorldReset += OnWorldReset;
        }

        internal static EnginePhase ToPhase(PlayerLoopTiming t)
        {
            switch (t)
            {
                case PlayerLoopTiming.Initialization:
                case PlayerLoopTiming.LastInitialization:
                case PlayerLoopTiming.EarlyUpdate:
                case PlayerLoopTiming.LastEarlyUpdate: return EnginePhase.EarlyUpdate;
                case PlayerLoopTiming.FixedUpdate:
                case PlayerLoopTiming.LastFixedUpdate: return EnginePhase.FixedUpdate;
                case PlayerLoopTiming.PreUpdate:
                case PlayerLoopTiming.LastPreUpdate: return EnginePhase.PreUpdate;
                case PlayerLoopTiming.Update:
                case PlayerLoopTiming.LastUpdate: return EnginePhase.Update;
                case PlayerLoopTiming.PreLateUpdate:
                case PlayerLoopTiming.LastPreLateUpdate: return EnginePhase.PreLateUpdate;
                case PlayerLoopTiming.PostLateUpdate:
                case PlayerLoopTiming.LastPostLateUpdate: return EnginePhase.LateUpdate;
                default: return EnginePhase.EndOfFrame;
            }
        }

        internal static UniTask Poll(PlayerLoopTiming timing, CancellationToken token, Func<bool> done)
            => Poll(ToPhase(timing), token, done);

        // A task that completes at the first pass of `phase` (after now) where `done` returns true.
        internal static UniTask Poll(EnginePhase phase, CancellationToken token, Func<bool> done)
        {
            if (token.IsCancellationRequested) return UniTask.FromCanceled(token);
            var p = new Promise();
            Add(phase, () =>
            {
                if (token.IsCancellationRequested) { p.SetCanceled(token); return true; }
                bool finished;
                try { finished = done(); }
                catch (Exception e) { p.SetException(e); return true; }
                if (finished) p.SetResult();
                return finished;
            });
            return new UniTask(p);
        }

        internal static void Add(EnginePhase phase, Func<bool> step)
        {
            EnsureHooked();
            if (!waits.TryGetValue(phase, out var list)) waits[phase] = list = new List<Func<bool>>();
            list.Add(step);
        }

        // A faulted task nobody awaits: logged at the next engine phase unless observed by then.
        internal static void CheckUnobserved(Promise p)
        {
            EnsureHooked();
            unobserved.Add(p);
        }

        static void OnPhase(EnginePhase phase)
        {
            if (unobserved.Count > 0)
            {
                var check = unobserved;
                unobserved = new List<Promise>();
                foreach (var p in check)
                    if (!p.observed) { p.observed = true; p.LogIfFaulted(); }
            }
            if (!waits.TryGetValue(phase, out var list) || list.Count == 0) return;
            int gen = generation;
            var kept = new List<Func<bool>>();
            waits[phase] = new List<Func<bool>>(); // steps queued while this pass runs wait for a later pass
            foreach (var step in list)
            {
                if (gen != generation) return;
                bool finished;
                try { finished = step(); }
                catch (Exception e) { Debug.LogException(e); finished = true; }
                if (!finished) kept.Add(step);
            }
            if (gen != generation) return;
            kept.AddRange(waits[phase]);
            waits[phase] = kept;
        }

        // World reset: every pending wait is dropped (its awaiting code never resumes).
        static void OnWorldReset()
        {
            generation++;
            waits.Clear();
            unobserved = new List<Promise>();
            Engine.Phase -= OnPhase;
            Engine.WorldReset -= OnWorldReset;
            hooked = false;
        }
    }
}
