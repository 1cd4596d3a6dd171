// Stand-in for UniTask's awaiting of Unity yield objects (Cysharp UniTask, not available here): `await` on an IEnumerator (WaitUntil...) or a YieldInstruction.
using System;
using System.Collections;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public static class EnumeratorAsyncExtensions
    {
        public static UniTask.Awaiter GetAwaiter<T>(this T enumerator) where T : IEnumerator => FromYield(enumerator).GetAwaiter();

        public static UniTask.Awaiter GetAwaiter(this YieldInstruction instruction) => FromYield(instruction).GetAwaiter();

        static UniTask FromYield(object y)
        {
            switch (y)
            {
                case WaitForSeconds w: return UniTask.DelaySeconds(w.seconds, w.realtime, PlayerLoopTiming.Update, default);
                case WaitForSecondsRealtime r: return UniTask.DelaySeconds(r.seconds, true, PlayerLoopTiming.Update, default);
                case WaitForFixedUpdate _: return UniTask.WaitForFixedUpdate();
                case WaitForEndOfFrame _: return UniTask.WaitForEndOfFrame();
                case IEnumerator e:
                    // First step now (as StartCoroutine does), then one MoveNext per frame until it returns false.
                    try { if (!e.MoveNext()) return UniTask.CompletedTask; }
                    catch (Exception ex) { return UniTask.FromException(ex); }
                    return PlayerLoopHelper.Poll(PlayerLoopTiming.Update, default, () => !e.MoveNext());
                default: return UniTask.NextFrame();
            }
        }
    }
}
