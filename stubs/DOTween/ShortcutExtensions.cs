// Stand-in for DOTween's shortcut extensions on Transform and RectTransform (only those the game calls).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return To(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, snapping);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return To(target, () => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration, snapping);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return To(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return To(target, () => target.localScale, v => target.localScale = v, Vector3.one * endValue, duration, false);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return To(target, () => target.localScale.y, y => target.localScale = new Vector3(target.localScale.x, y, target.localScale.z), endValue, duration, false);
        }

        /// <summary>Moves linearly to endValue while numJumps arcs of jumpPower height are added on y.</summary>
        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            Sequence s = new Sequence();
            Vector3 start = Vector3.zero;
            s.Setup(target, duration, () => start = target.localPosition, p =>
            {
                float f = p * numJumps % 1f;
                Vector3 v = Vector3.LerpUnclamped(start, endValue, p);
                v.y += 4f * jumpPower * f * (1f - f);
                target.localPosition = snapping ? Snap(v) : v;
            });
            return s;
        }

        static Tweener To(UnityEngine.Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration, bool snapping)
        {
            Tweener t = new Tweener();
            Vector3 start = Vector3.zero;
            t.Setup(target, duration, () => start = getter(), p =>
            {
                Vector3 v = Vector3.LerpUnclamped(start, endValue, p);
                setter(snapping ? Snap(v) : v);
            });
            return t;
        }

        static Tweener To(UnityEngine.Object target, Func<float> getter, Action<float> setter, float endValue, float duration, bool snapping)
        {
            return To(target, () => new Vector3(getter(), 0f), v => setter(v.x), new Vector3(endValue, 0f), duration, snapping);
        }

        static Vector3 Snap(Vector3 v)
        {
            return new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));
        }
    }
}
