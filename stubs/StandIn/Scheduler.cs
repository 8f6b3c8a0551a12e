// Stand-in engine internals (not Unity API): coroutines (nested enumerators, yield instructions, stop on
// deactivate/destroy) and Invoke timers, resumed by the frame loop in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace StandIn
{
    internal static class Scheduler
    {
        const int WaitFrame = 0, WaitScaled = 1, WaitEndOfFrame = 2, WaitFixed = 3, WaitCustom = 4, WaitCoroutine = 5, WaitAsync = 6;

        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();

        sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due;
            public float Rate;
            public bool Cancelled;
        }
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.IsDestroyed) throw new MissingReferenceException("The object of type '" + owner.GetType().Name + "' has been destroyed but you are still trying to access it.");
            if (!owner.m_GameObject.activeInHierarchy || owner.m_GameObject.m_IsAsset)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Routine = routine };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        static bool OwnerAlive(Coroutine co)
            => !co.m_Owner.IsDestroyed && co.m_Owner.m_GameObject.activeInHierarchy && !co.m_Owner.m_GameObject.m_IsAsset;

        /// <summary>Runs the coroutine until it yields something to wait for, or ends.</summary>
        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                if (co.m_Stack.Count == 0) { co.m_Done = true; return; }
                var e = co.m_Stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex)
                {
                    Engine.ReportException(ex);
                    co.m_Done = true;
                    return;
                }
                if (co.m_Done) return;
                if (!more) { co.m_Stack.Pop(); continue; }
                object y = e.Current;
                co.m_WaitObject = y;
                co.m_YieldFrame = Time.s_FrameCount;
                switch (y)
                {
                    case CustomYieldInstruction cy:
                        if (!cy.keepWaiting) continue;
                        co.m_WaitKind = WaitCustom;
                        return;
                    case IEnumerator nested:
                        co.m_Stack.Push(nested);
                        continue;
                    case WaitForSeconds w:
                        co.m_WaitKind = WaitScaled;
                        co.m_WaitUntil = Time.s_Time + w.m_Seconds;
                        return;
                    case WaitForEndOfFrame _:
                        co.m_WaitKind = WaitEndOfFrame;
                        return;
                    case WaitForFixedUpdate _:
                        co.m_WaitKind = WaitFixed;
                        return;
                    case Coroutine other:
                        if (other.m_Done) continue;
                        co.m_WaitKind = WaitCoroutine;
                        return;
                    case AsyncOperation _:
                        co.m_WaitKind = WaitAsync;
                        return;
                    default:
                        co.m_WaitKind = WaitFrame;
                        return;
                }
            }
        }

        static bool Ready(Coroutine co)
        {
            bool nextFrame = Time.s_FrameCount > co.m_YieldFrame;
            switch (co.m_WaitKind)
            {
                case WaitFrame: return nextFrame;
                case WaitScaled: return nextFrame && Time.s_Time >= co.m_WaitUntil;
                case WaitCustom: return !((CustomYieldInstruction)co.m_WaitObject).keepWaiting;
                case WaitCoroutine: return ((Coroutine)co.m_WaitObject).m_Done;
                case WaitAsync: return nextFrame && ((AsyncOperation)co.m_WaitObject).isDone;
                default: return false;
            }
        }

        static void RunPhase(Func<Coroutine, bool> ready)
        {
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (!OwnerAlive(co)) { co.m_Done = true; continue; }
                if (ready(co)) Advance(co);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        /// <summary>The coroutine step after Update.</summary>
        internal static void RunCoroutines() => RunPhase(co => co.m_WaitKind != WaitEndOfFrame && co.m_WaitKind != WaitFixed && Ready(co));
        internal static void RunEndOfFrame() => RunPhase(co => co.m_WaitKind == WaitEndOfFrame);
        internal static void RunAfterFixedUpdate() => RunPhase(co => co.m_WaitKind == WaitFixed);

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return;
            foreach (var co in s_Coroutines)
                if (co.m_Owner == (object)owner && co.m_Routine == routine) co.m_Done = true;
        }
        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.m_Owner == (object)owner) routine.m_Done = true;
        }
        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var co in s_Coroutines)
                if (co.m_Owner == (object)owner) co.m_Done = true;
        }

        // ---- Invoke ----
        internal static void Invoke(MonoBehaviour owner, string method, float time, float rate)
        {
            // Only a rate of exactly zero is refused here, so a positive rate below 0.00001 still
            // repeats. Unity logs this error for any repeat rate at or below 0.00001.
            if (rate == 0f) { Debug.LogError("Invoke repeat rate has to be larger than 0.00001F)"); return; }
            s_Invokes.Add(new InvokeEntry { Owner = owner, Method = method, Due = Time.s_Time + Math.Max(0f, time), Rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (var e in s_Invokes)
                if (e.Owner == (object)owner && (method == null || e.Method == method)) e.Cancelled = true;
            s_Invokes.RemoveAll(e => e.Cancelled);
        }
        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            foreach (var e in s_Invokes)
                if (!e.Cancelled && e.Owner == (object)owner && (method == null || e.Method == method)) return true;
            return false;
        }
        internal static void RunInvokes()
        {
            foreach (var e in s_Invokes.ToArray())
            {
                if (e.Cancelled) continue;
                if (e.Owner.IsDestroyed) { e.Cancelled = true; continue; }
                if (e.Due > Time.s_Time) continue;
                if (e.Rate > 0f) e.Due += e.Rate; else e.Cancelled = true;
                if (e.Owner.m_GameObject.activeInHierarchy) Messages.CallByName(e.Owner, e.Method);
            }
            s_Invokes.RemoveAll(e => e.Cancelled);
        }

        internal static void Clear()
        {
            foreach (var co in s_Coroutines) co.m_Done = true;
            s_Coroutines.Clear();
            s_Invokes.Clear();
        }
    }
}
