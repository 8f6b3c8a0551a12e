// Stand-in for DOTween's (DG.Tweening) DOTween class: Init, Sequence(), To(getter, setter, end,
// duration) for float and Vector3, Kill(targetOrId, complete). It also holds the running tweens and
// moves them once a frame on StandIn.Engine.OnFrame (scaled Time.deltaTime, or unscaled for
// SetUpdate(true)). Errors in tween callbacks are reported (StandIn.Engine.ReportException) and the
// tweens go on, as in DOTween's safe mode. An engine reset drops every tween.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public interface IDOTweenInit
    {
    }

    public static class DOTween
    {
        sealed class InitResult : IDOTweenInit
        {
        }

        static readonly List<Tween> running = new List<Tween>();

        static DOTween()
        {
            StandIn.Engine.OnFrame += Tick;
            // Tweens from before an engine reset belong to a dead world.
            StandIn.Engine.OnReset += running.Clear;
        }

        public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            return new InitResult();
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new TweenerCore<float>(getter, setter, endValue, duration, (a, b, n) => a + (b - a) * n, (a, b) => a + b));
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Add(new TweenerCore<Vector3>(getter, setter, endValue, duration, Lerp, (a, b) => a + b));
        }

        /// <summary>Kills the running tweens (not those inside a sequence) whose target is targetOrId.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null) return 0;
            int count = 0;
            foreach (var t in running.ToArray())
            {
                if (!t.active || t.sequenceParent != null || !ReferenceEquals(t.target, targetOrId)) continue;
                KillTween(t, complete);
                count++;
            }
            return count;
        }

        internal static void KillTween(Tween t, bool complete)
        {
            if (t == null || !t.active || t.sequenceParent != null) return;
            if (complete && t.loops >= 0)
            {
                t.delayComplete = true;
                t.position = t.FullDuration;
                t.Goto(t.position);
                t.Finish();
            }
            t.DoKill();
        }

        internal static T Add<T>(T t) where T : Tween
        {
            running.Add(t);
            return t;
        }

        static void Tick()
        {
            if (running.Count == 0) return;
            float dt = Time.deltaTime;
            float udt = Time.unscaledDeltaTime;
            foreach (var t in running.ToArray())
            {
                if (!t.active || !t.isPlaying || t.sequenceParent != null) continue;
                try
                {
                    t.Update(t.isIndependentUpdate ? udt : dt);
                }
                catch (Exception e)
                {
                    // A tween whose value cannot be set any more is reported and killed (safe mode).
                    StandIn.Engine.ReportException(e);
                    t.DoKill();
                }
            }
            running.RemoveAll(t => !t.active || t.sequenceParent != null);
        }

        internal static void SafeInvoke(TweenCallback callback)
        {
            if (callback == null) return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                // Reported (printed and recorded in Engine.Exceptions) and the tweens go on, as in DOTween's safe mode.
                StandIn.Engine.ReportException(e);
            }
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float n)
        {
            return new Vector3(a.x + (b.x - a.x) * n, a.y + (b.y - a.y) * n, a.z + (b.z - a.z) * n);
        }

        internal static Vector2 Lerp(Vector2 a, Vector2 b, float n)
        {
            return new Vector2(a.x + (b.x - a.x) * n, a.y + (b.y - a.y) * n);
        }

        internal static Color Lerp(Color a, Color b, float n)
        {
            return new Color(a.r + (b.r - a.r) * n, a.g + (b.g - a.g) * n, a.b + (b.b - a.b) * n, a.a + (b.a - a.a) * n);
        }
    }
}
