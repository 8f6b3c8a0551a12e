// Stand-in for DOTween's (DG.Tweening) Tween, Tweener and Sequence: a tween records its target,
// waits out its delay, captures its start value when it starts, moves the value over its duration
// (linear; the ease is stored), loops (Restart/Yoyo, -1 = forever), runs on scaled or unscaled time
// (SetUpdate), fires OnComplete when it ends and is then killed. A kill never fires OnComplete
// unless complete is asked for. Tweens are driven by StandIn.Engine.OnFrame through DOTween.Tick.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal const float Epsilon = 1e-5f;

        internal object target;
        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = Ease.OutQuad;
        internal bool isIndependentUpdate;
        internal bool isRelative;
        internal TweenCallback onComplete;
        internal Sequence sequenceParent;

        internal bool active = true;      // false once killed
        internal bool isPlaying = true;   // tweens play as soon as they are created
        internal bool completed;
        internal bool delayComplete;
        internal float elapsedDelay;
        internal float position;          // time since the delay ended, across loops
        internal bool startupDone;

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        /// <summary>Captures start values; runs once, when the tween first moves.</summary>
        internal abstract void Startup();

        /// <summary>Applies time t (0..duration) inside loop number loopIndex (Yoyo already mirrored).</summary>
        internal abstract void ApplyLoopTime(float t, int loopIndex);

        internal virtual void OnKilled() { }

        /// <summary>True when the tween's Unity target was destroyed (DOTween's safe mode kills such tweens).</summary>
        internal bool TargetIsDead()
        {
            var uo = target as UnityEngine.Object;
            return !ReferenceEquals(uo, null) && uo == null;
        }

        /// <summary>Puts the tween at pos (time since the delay, loops included) and applies its value.</summary>
        internal void Goto(float pos)
        {
            if (!startupDone)
            {
                startupDone = true;
                Startup();
            }
            int loopIndex;
            float t;
            if (duration <= 0f)
            {
                loopIndex = loops < 0 ? 0 : loops - 1;
                t = 0f;
            }
            else
            {
                loopIndex = (int)Math.Floor(pos / duration);
                if (loops >= 0 && loopIndex >= loops) loopIndex = loops - 1;
                if (loopIndex < 0) loopIndex = 0;
                t = pos - loopIndex * duration;
                if (t < 0f) t = 0f;
                if (t > duration) t = duration;
            }
            if (loopType == LoopType.Yoyo && (loopIndex & 1) == 1) t = duration - t;
            ApplyLoopTime(t, loopIndex);
        }

        /// <summary>One frame of a tween that is not inside a sequence.</summary>
        internal void Update(float dt)
        {
            if (TargetIsDead())
            {
                DoKill();
                return;
            }
            if (!delayComplete)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay - Epsilon) return;
                dt = Math.Max(0f, elapsedDelay - delay);
                delayComplete = true;
            }
            position += dt;
            bool done = loops >= 0 && position >= FullDuration - Epsilon;
            if (done) position = FullDuration;
            Goto(position);
            if (!active || !done) return;
            Finish();
        }

        /// <summary>End of the tween: OnComplete, then the kill (DOTween's autoKill).</summary>
        internal void Finish()
        {
            if (completed) return;
            completed = true;
            DOTween.SafeInvoke(onComplete);
            DoKill();
        }

        internal void DoKill()
        {
            if (!active) return;
            active = false;
            OnKilled();
        }
    }

    /// <summary>A tween of one value. The game never names this type; shortcuts return it.</summary>
    public abstract class Tweener : Tween
    {
    }

    /// <summary>A tween of a value of type T between a captured start and an end value.</summary>
    internal sealed class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly T endValue;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, T> add;
        T startValue;
        T endAbsolute;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
            this.add = add;
        }

        internal override void Startup()
        {
            startValue = getter();
            endAbsolute = isRelative && add != null ? add(startValue, endValue) : endValue;
        }

        internal override void ApplyLoopTime(float t, int loopIndex)
        {
            if (TargetIsDead()) return;
            float n = duration > 0f ? t / duration : 1f;
            setter(lerp(startValue, endAbsolute, n));
        }
    }

    /// <summary>A tween along waypoints (DOLocalPath): straight segments, timed by their length.</summary>
    internal sealed class PathTweener : Tweener
    {
        readonly DOGetter<UnityEngine.Vector3> getter;
        readonly DOSetter<UnityEngine.Vector3> setter;
        readonly UnityEngine.Vector3[] waypoints;
        UnityEngine.Vector3[] points;
        float[] cumulative;

        internal PathTweener(DOGetter<UnityEngine.Vector3> getter, DOSetter<UnityEngine.Vector3> setter,
            UnityEngine.Vector3[] waypoints, float duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.waypoints = waypoints ?? new UnityEngine.Vector3[0];
            this.duration = duration;
        }

        internal override void Startup()
        {
            points = new UnityEngine.Vector3[waypoints.Length + 1];
            points[0] = getter();
            Array.Copy(waypoints, 0, points, 1, waypoints.Length);
            cumulative = new float[points.Length];
            for (int i = 1; i < points.Length; i++)
            {
                var d = points[i] - points[i - 1];
                cumulative[i] = cumulative[i - 1] + (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
            }
        }

        internal override void ApplyLoopTime(float t, int loopIndex)
        {
            if (TargetIsDead()) return;
            float n = duration > 0f ? t / duration : 1f;
            float total = cumulative[cumulative.Length - 1];
            if (points.Length == 1 || total <= 0f)
            {
                setter(points[points.Length - 1]);
                return;
            }
            float dist = n * total;
            int i = 1;
            while (i < points.Length - 1 && cumulative[i] < dist) i++;
            float seg = cumulative[i] - cumulative[i - 1];
            float f = seg > 0f ? (dist - cumulative[i - 1]) / seg : 1f;
            if (f < 0f) f = 0f;
            if (f > 1f) f = 1f;
            setter(DOTween.Lerp(points[i - 1], points[i], f));
        }
    }

    /// <summary>
    /// A timeline of tweens and callbacks. Append places at the end, Join at the start of the last
    /// placed tween, Insert at a time; a nested tween's delay shifts its place. Nested tweens capture
    /// their start values when the timeline reaches them.
    /// </summary>
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float start;
            public Tween tween;
            public TweenCallback callback;
        }

        readonly List<Item> items = new List<Item>();
        float lastInsertTime;
        float prevTime = -1f;
        int prevLoop;

        internal Sequence()
        {
        }

        internal float LastInsertTime
        {
            get { return lastInsertTime; }
        }

        internal void AddTween(float atPosition, Tween t)
        {
            if (t == null || t.sequenceParent != null || t == this) return;
            t.sequenceParent = this;
            lastInsertTime = atPosition;
            float start = atPosition + t.delay;
            t.delay = 0f;
            t.delayComplete = true;
            if (t.loops < 0) t.loops = 1;
            items.Add(new Item { start = start, tween = t });
            float end = start + t.FullDuration;
            if (end > duration) duration = end;
        }

        internal void AddCallback(float atPosition, TweenCallback callback)
        {
            items.Add(new Item { start = atPosition, callback = callback });
            if (atPosition > duration) duration = atPosition;
        }

        internal override void Startup()
        {
        }

        internal override void ApplyLoopTime(float t, int loopIndex)
        {
            if (loopIndex != prevLoop)
            {
                if (loopType == LoopType.Yoyo)
                {
                    // Turn around at the end (or start) that was crossed.
                    Render((loopIndex & 1) == 1 ? duration : 0f);
                }
                else
                {
                    Render(duration);
                    for (int i = items.Count - 1; i >= 0; i--)
                    {
                        var it = items[i];
                        if (it.tween != null && it.tween.startupDone && it.tween.active) it.tween.Goto(0f);
                    }
                    prevTime = -1f;
                }
                prevLoop = loopIndex;
            }
            Render(t);
        }

        /// <summary>Moves the timeline from prevTime to t, firing what it crosses.</summary>
        void Render(float t)
        {
            bool forward = t >= prevTime;
            float from = prevTime;
            prevTime = t;
            for (int i = 0; i < items.Count && active; i++)
            {
                var it = items[i];
                if (it.callback != null)
                {
                    bool crossed = forward ? (from < it.start && it.start <= t) : (t < it.start && it.start <= from);
                    if (crossed) DOTween.SafeInvoke(it.callback);
                    continue;
                }
                var c = it.tween;
                if (!c.active) continue;
                float end = it.start + c.FullDuration;
                if (forward)
                {
                    if (t < it.start) continue;
                    // Float sums can fall a hair short of a nested tween's end: snap to it.
                    bool atEnd = t >= end - Epsilon;
                    c.Goto(atEnd ? c.FullDuration : t - it.start);
                    if (atEnd && from < end - Epsilon) DOTween.SafeInvoke(c.onComplete);
                }
                else
                {
                    if (!c.startupDone || from < it.start) continue;
                    c.Goto(Math.Max(0f, Math.Min(t - it.start, c.FullDuration)));
                }
            }
        }

        internal override void OnKilled()
        {
            foreach (var it in items)
            {
                if (it.tween != null) it.tween.DoKill();
            }
        }
    }
}
