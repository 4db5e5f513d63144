// Stand-in for DOTween (DG.Tweening): the shortcut extensions that src/ calls on Transform, RectTransform,
// Graphic (Image, Text), CanvasGroup and SpriteRenderer. Not the real library.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        internal static TweenerCore<Vector3, Vector3, VectorOptions> V3(object target, DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float d, bool snap)
            => new TweenerCore<Vector3, Vector3, VectorOptions>(target, g, snap ? v => s(new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z))) : s, end, d, Vector3.LerpUnclamped);

        internal static TweenerCore<Vector2, Vector2, VectorOptions> V2(object target, DOGetter<Vector2> g, DOSetter<Vector2> s, Vector2 end, float d)
            => new TweenerCore<Vector2, Vector2, VectorOptions>(target, g, s, end, d, Vector2.LerpUnclamped);

        /// <summary>
        /// DOTween's DOMove, DOMoveX and DOLocalMoveY also accept an optional snapping argument,
        /// but here they take none and never round; only DOLocalMove and DOLocalMoveX pass theirs
        /// to V3, which then rounds each axis of every value it sets.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform t, Vector3 endValue, float duration)
            => V3(t, () => t.position, v => t.position = v, endValue, duration, false);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform t, float endValue, float duration)
            => V3(t, () => t.position, v => { var p = t.position; p.x = v.x; t.position = p; }, new Vector3(endValue, 0, 0), duration, false);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => V3(t, () => t.localPosition, v => t.localPosition = v, endValue, duration, snapping);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
            => V3(t, () => t.localPosition, v => { var p = t.localPosition; p.x = v.x; t.localPosition = p; }, new Vector3(endValue, 0, 0), duration, snapping);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform t, float endValue, float duration)
            => V3(t, () => t.localPosition, v => { var p = t.localPosition; p.y = v.y; t.localPosition = p; }, new Vector3(0, endValue, 0), duration, false);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform t, Vector3 endValue, float duration)
            => V3(t, () => t.localScale, v => t.localScale = v, endValue, duration, false);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform t, float endValue, float duration)
            => V3(t, () => t.localScale, v => t.localScale = v, new Vector3(endValue, endValue, endValue), duration, false);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform t, float endValue, float duration)
            => V3(t, () => t.localScale, v => { var p = t.localScale; p.x = v.x; t.localScale = p; }, new Vector3(endValue, 0, 0), duration, false);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform t, float endValue, float duration)
            => V3(t, () => t.localScale, v => { var p = t.localScale; p.y = v.y; t.localScale = p; }, new Vector3(0, endValue, 0), duration, false);

        // Fast: each Euler axis takes the short way to the end rotation; FastBeyond360: the raw Euler values are tweened.
        static Func<Quaternion, Vector3, float, Quaternion> Rotate(RotateMode mode) => (s, e, f) =>
        {
            Vector3 a = s.eulerAngles, b = e;
            if (mode == RotateMode.Fast) b = new Vector3(a.x + Short(e.x - a.x), a.y + Short(e.y - a.y), a.z + Short(e.z - a.z));
            return Quaternion.Euler(Vector3.LerpUnclamped(a, b, f));
        };
        static float Short(float d) { d %= 360; return d > 180 ? d - 360 : d < -180 ? d + 360 : d; }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => new TweenerCore<Quaternion, Vector3, QuaternionOptions>(t, () => t.rotation, q => t.rotation = q, endValue, duration, Rotate(mode));
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => new TweenerCore<Quaternion, Vector3, QuaternionOptions>(t, () => t.localRotation, q => t.localRotation = q, endValue, duration, Rotate(mode));

        // A deterministic shake: the scale swings 'vibrato' times around its start, fading out, and ends at the start.
        public static Tweener DOShakeScale(this Transform t, float duration, float strength = 1, int vibrato = 10)
            => new TweenerCore<Vector3, Vector3, VectorOptions>(t, () => t.localScale, v => t.localScale = v, Vector3.zero, duration,
                (s, _, f) => f >= 1 ? s : s + Vector3.one * (strength * (1 - f) * MathF.Sin(f * vibrato * MathF.PI))).SetEase(Ease.Linear);
    }

    public static class UIShortcuts
    {
        /// <summary>
        /// DOTween's DOAnchorPos3D and DOAnchorPosY take an optional snapping argument as well;
        /// here neither does, and V2 has no rounding at all, so no UI move in this stub snaps.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOAnchorPos3D(this RectTransform t, Vector3 endValue, float duration)
            => ShortcutExtensions.V3(t, () => t.anchoredPosition3D, v => t.anchoredPosition3D = v, endValue, duration, false);
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform t, float endValue, float duration)
            => ShortcutExtensions.V2(t, () => t.anchoredPosition, v => { var p = t.anchoredPosition; p.y = v.y; t.anchoredPosition = p; }, new Vector2(0, endValue), duration);
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform t, Vector2 endValue, float duration)
            => ShortcutExtensions.V2(t, () => t.sizeDelta, v => t.sizeDelta = v, endValue, duration);

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic g, float endValue, float duration)
            => new TweenerCore<Color, Color, ColorOptions>(g, () => g.color, c => { var k = g.color; k.a = c.a; g.color = k; }, new Color(0, 0, 0, endValue), duration, Color.LerpUnclamped);
        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup g, float endValue, float duration)
            => new TweenerCore<float, float, FloatOptions>(g, () => g.alpha, a => g.alpha = a, endValue, duration, (a, b, f) => a + (b - a) * f);
    }

    public static class SpriteShortcuts
    {
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer r, float endValue, float duration)
            => new TweenerCore<Color, Color, ColorOptions>(r, () => r.color, c => { var k = r.color; k.a = c.a; r.color = k; }, new Color(0, 0, 0, endValue), duration, Color.LerpUnclamped);
    }
}
