// Stand-in for DOTween's (DG.Tweening) shortcut extensions (ShortcutExtensions, 43 and 46): the
// DOMove/DOLocalMove (and their X/Y/Z forms), DOScale, DOScaleY, DORotate/DOLocalRotate,
// DOLocalPath, DOColor on SpriteRenderer, DOAnchorPos/3D/X/Y on RectTransform, and DOKill. Each
// tween records its target (the Transform, RectTransform or SpriteRenderer it was made from) for
// DOTween.Kill/DOKill and reaches its end value when it completes. Single-axis tweens move only
// that axis.
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Builds each shortcut tween through V3, V2, F or Q, or directly for colours and paths. It
    /// records the component as the tween's target so that DOKill and DOTween.Kill can find it,
    /// then registers the tween with DOTween.Add. Unlike DOTween, every snapping argument is
    /// ignored here, so values are never rounded to whole numbers.
    /// </summary>
    public static class ShortcutExtensions
    {
        static Tweener V3(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 end, float duration)
        {
            var t = new TweenerCore<Vector3>(getter, setter, end, duration, DOTween.Lerp, (a, b) => a + b);
            t.target = target;
            return DOTween.Add(t);
        }

        static Tweener V2(object target, DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 end, float duration)
        {
            var t = new TweenerCore<Vector2>(getter, setter, end, duration, DOTween.Lerp, (a, b) => a + b);
            t.target = target;
            return DOTween.Add(t);
        }

        static Tweener F(object target, DOGetter<float> getter, DOSetter<float> setter, float end, float duration)
        {
            var t = new TweenerCore<float>(getter, setter, end, duration, (a, b, n) => a + (b - a) * n, (a, b) => a + b);
            t.target = target;
            return DOTween.Add(t);
        }

        static Tweener Q(object target, DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endEuler, float duration)
        {
            var t = new TweenerCore<Quaternion>(getter, setter, Quaternion.Euler(endEuler), duration,
                (a, b, n) => Quaternion.Slerp(a, b, n), (a, b) => a * b);
            t.target = target;
            return DOTween.Add(t);
        }

        // Transform: position

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return V3(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, () => target.position.x, x => { var p = target.position; p.x = x; target.position = p; }, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, () => target.position.y, y => { var p = target.position; p.y = y; target.position = p; }, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return V3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, () => target.localPosition.x, x => { var p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, () => target.localPosition.y, y => { var p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, () => target.localPosition.z, z => { var p = target.localPosition; p.z = z; target.localPosition = p; }, endValue, duration);
        }

        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // pathType, pathMode, resolution and gizmoColor are ignored, so this stub always
            // follows straight segments between the waypoints, whereas DOTween curves the path
            // through them for PathType.CatmullRom.
            var t = new PathTweener(() => target.localPosition, v => target.localPosition = v, path, duration);
            t.target = target;
            return DOTween.Add(t);
        }

        // Transform: scale

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return V3(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return V3(target, () => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return F(target, () => target.localScale.y, y => { var s = target.localScale; s.y = y; target.localScale = s; }, endValue, duration);
        }

        // Transform: rotation (RotateMode.Fast: the shortest way to the end rotation)

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // The mode argument is ignored here, so every rotation slerps the shortest way to the
            // end rotation, unlike DOTween, where FastBeyond360 and the axis-add modes can turn
            // beyond 360 degrees.
            return Q(target, () => target.rotation, q => target.rotation = q, endValue, duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Q(target, () => target.localRotation, q => target.localRotation = q, endValue, duration);
        }

        // SpriteRenderer

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            var t = new TweenerCore<Color>(() => target.color, c => target.color = c, endValue, duration, DOTween.Lerp,
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a));
            t.target = target;
            return DOTween.Add(t);
        }

        // RectTransform

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return V2(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, () => target.anchoredPosition.x, x => { var p = target.anchoredPosition; p.x = x; target.anchoredPosition = p; }, endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, () => target.anchoredPosition.y, y => { var p = target.anchoredPosition; p.y = y; target.anchoredPosition = p; }, endValue, duration);
        }

        public static Tweener DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return V3(target, () => target.anchoredPosition3D, v => target.anchoredPosition3D = v, endValue, duration);
        }

        // Kill by target

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
