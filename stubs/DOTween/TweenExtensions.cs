// Stand-in for DOTween's (DG.Tweening) TweenSettingsExtensions and TweenExtensions: the fluent
// settings the game chains (SetEase, OnComplete, SetDelay, SetUpdate, SetLoops, SetRelative), the
// Sequence builders (Append, Join, Insert, AppendCallback) and the controls (Kill, Play, Duration).
// Each returns the tween it was given; a null tween is ignored, as DOTween's safe mode does.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            // Unlike DOTween, which ignores a killed (inactive) tween here, this stub sets the
            // ease on any tween that is not null.
            if (t != null) t.easeType = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            // Also unlike DOTween, a killed (inactive) tween still takes the callback in this
            // stub.
            if (t != null) t.onComplete = action;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && !t.startupDone && t.sequenceParent == null)
            {
                t.delay = delay;
                t.delayComplete = false;
            }
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            // The stub only stores the flag and sets it on killed tweens too, unlike DOTween.
            if (t != null) t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || t.startupDone) return t;
            if (loops < -1) loops = -1;
            if (loops == 0) loops = 1;
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetRelative<T>(this T t) where T : Tween
        {
            if (t != null && !t.startupDone) t.isRelative = true;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null && s.active && !s.startupDone) s.AddTween(s.duration, t);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            if (s != null && s.active && !s.startupDone) s.AddTween(s.LastInsertTime, t);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (s != null && s.active && !s.startupDone) s.AddTween(atPosition, t);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null && s.active && !s.startupDone && callback != null) s.AddCallback(s.duration, callback);
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            DOTween.KillTween(t, complete);
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active) t.isPlaying = true;
            return t;
        }

        public static float Duration(this Tween t, bool includeLoops = true)
        {
            if (t == null) return 0f;
            return includeLoops ? t.FullDuration : t.duration;
        }
    }
}
