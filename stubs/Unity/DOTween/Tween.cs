// Stand-in for DOTween (DG.Tweening): tweens and sequences that really run on the player loop (a hidden
// "[DOTween]" runner's Update advances them by Time.deltaTime). Safe mode as in DOTween: a tween whose target was
// destroyed is killed silently; errors in callbacks are logged as warnings. Not the real library.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// DOTween's Elastic eases, numbered 23 to 25 there, are left out here, and InBack = 26 keeps
    /// the later members at DOTween's values; DOTween's Unset and its InFlash, OutFlash and
    /// InOutFlash members are missing too, and any value Evaluate has no case for is eased
    /// linearly.
    /// </summary>
    public enum Ease
    {
        Linear = 1, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc,
        InOutCirc, InBack = 26, OutBack, InOutBack, InBounce, OutBounce, InOutBounce, Flash
    }

    /// <summary>
    /// DOTween's RotateMode also has WorldAxisAdd and LocalAxisAdd, which this stub does not offer;
    /// Rotate tweens every mode other than Fast like FastBeyond360.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360 }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        public object target;
        internal float delay, duration, elapsed;
        internal Ease easeType;
        internal bool playing = true, killed, completed, started, nested;

        // Moves the tween to a position in [0, duration]; false when its target is gone (safe mode kills it).
        internal abstract bool Goto(float position);

        internal void Advance(float dt)
        {
            if (!playing) return;
            elapsed += dt;
            if (elapsed < delay) return;
            float pos = elapsed - delay >= duration - 1e-4f ? duration : elapsed - delay; // tolerate float drift in summed frame times
            if (!Goto(pos)) { DoKill(); return; }
            if (killed || pos < duration) return;
            completed = true;
            Fire(onComplete);
            DoKill();
        }

        // Kill is an extension (TweenExtensions) as in DOTween, so killing a null tween does nothing.
        internal void DoKill(bool complete = false)
        {
            if (killed) return;
            if (complete && !completed && Goto(duration)) { completed = true; Fire(onComplete); }
            killed = true;
            OnKilled();
        }

        internal virtual void OnKilled() { }

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogWarning("DOTween safe mode: an error inside a tween callback was caught ► " + e); }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f, s2 = s * 1.525f;
            switch (ease)
            {
                case Ease.InSine: return 1 - MathF.Cos(t * MathF.PI / 2);
                case Ease.OutSine: return MathF.Sin(t * MathF.PI / 2);
                case Ease.InOutSine: return -(MathF.Cos(MathF.PI * t) - 1) / 2;
                case Ease.InQuad: case Ease.InCubic: case Ease.InQuart: case Ease.InQuint: return MathF.Pow(t, Power(ease));
                case Ease.OutQuad: case Ease.OutCubic: case Ease.OutQuart: case Ease.OutQuint: return 1 - MathF.Pow(1 - t, Power(ease));
                case Ease.InOutQuad: case Ease.InOutCubic: case Ease.InOutQuart: case Ease.InOutQuint:
                    { int p = Power(ease); return t < 0.5f ? MathF.Pow(2, p - 1) * MathF.Pow(t, p) : 1 - MathF.Pow(-2 * t + 2, p) / 2; }
                case Ease.InExpo: return t <= 0 ? 0 : MathF.Pow(2, 10 * t - 10);
                case Ease.OutExpo: return t >= 1 ? 1 : 1 - MathF.Pow(2, -10 * t);
                case Ease.InOutExpo: return t <= 0 ? 0 : t >= 1 ? 1 : t < 0.5f ? MathF.Pow(2, 20 * t - 10) / 2 : (2 - MathF.Pow(2, -20 * t + 10)) / 2;
                case Ease.InCirc: return 1 - MathF.Sqrt(1 - t * t);
                case Ease.OutCirc: return MathF.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InOutCirc: return t < 0.5f ? (1 - MathF.Sqrt(1 - 4 * t * t)) / 2 : (MathF.Sqrt(1 - (-2 * t + 2) * (-2 * t + 2)) + 1) / 2;
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: return 1 + (s + 1) * MathF.Pow(t - 1, 3) + s * (t - 1) * (t - 1);
                case Ease.InOutBack: return t < 0.5f ? 4 * t * t * ((s2 + 1) * 2 * t - s2) / 2 : ((2 * t - 2) * (2 * t - 2) * ((s2 + 1) * (2 * t - 2) + s2) + 2) / 2;
                case Ease.InBounce: return 1 - Bounce(1 - t);
                case Ease.OutBounce: return Bounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1 - Bounce(1 - 2 * t)) / 2 : (1 + Bounce(2 * t - 1)) / 2;
                default: return t; // Linear; Flash is approximated linearly here
            }
        }

        static int Power(Ease e) => e <= Ease.InOutQuad ? 2 : e <= Ease.InOutCubic ? 3 : e <= Ease.InOutQuart ? 4 : 5;

        static float Bounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d; return n * t * t + 0.984375f;
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener() { easeType = Ease.OutQuad; }
    }

    public sealed class Sequence : Tween
    {
        sealed class Item { public float at; public Tween tween; public TweenCallback callback; public bool done; }
        readonly List<Item> items = new List<Item>();
        float lastInsert;

        internal Sequence() { easeType = Ease.Linear; DOTween.Add(this); }

        public Sequence Append(Tween t) => Insert(duration, t);
        public Sequence Join(Tween t) => Insert(lastInsert, t);
        public Sequence AppendInterval(float interval) { lastInsert = duration; duration += interval; return this; }

        public Sequence Insert(float atPosition, Tween t)
        {
            if (t == null || t.killed || t.nested) { Debug.LogWarning("DOTween: a null, killed or already nested tween can't be added to a Sequence"); return this; }
            t.nested = true;
            Add(new Item { at = atPosition, tween = t });
            lastInsert = atPosition;
            duration = Math.Max(duration, atPosition + t.delay + t.duration);
            return this;
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            Add(new Item { at = atPosition, callback = callback });
            duration = Math.Max(duration, atPosition);
            return this;
        }

        void Add(Item item)
        {
            int i = items.Count;
            while (i > 0 && items[i - 1].at > item.at) i--;
            items.Insert(i, item);
        }

        internal override bool Goto(float position)
        {
            float e = position >= duration ? duration : duration * Evaluate(easeType, position / duration);
            for (int i = 0; i < items.Count && !killed; i++)
            {
                var it = items[i];
                if (it.done || e < it.at) continue;
                if (it.callback != null) { it.done = true; Fire(it.callback); continue; }
                var t = it.tween;
                float local = e - it.at - t.delay;
                if (t.killed) { it.done = true; continue; }
                if (local < 0) continue;
                // A nested tween whose target is gone is dropped; the Sequence goes on (DOTween's default).
                if (!t.Goto(Math.Min(local, t.duration))) { it.done = true; t.killed = true; continue; }
                if (local >= t.duration) { it.done = true; t.completed = true; Fire(t.onComplete); }
            }
            return true;
        }

        internal override void OnKilled() { foreach (var it in items) if (it.tween != null) it.tween.killed = true; }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) t.easeType = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t != null) t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        /// <summary>
        /// This stub has no pause, and playing starts true, so Play changes nothing here; in
        /// DOTween it resumes a paused tween.
        /// </summary>
        public static T Play<T>(this T t) where T : Tween { if (t != null) t.playing = true; return t; }
        public static void Kill(this Tween t, bool complete = false) { if (t != null) t.DoKill(complete); }
    }

    public static class DOTween
    {
        static readonly List<Tween> s_Active = new List<Tween>();
        static DOTweenComponent s_Runner;

        internal static void Add(Tween t)
        {
            s_Active.Add(t);
            if (s_Runner == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                s_Runner = go.AddComponent<DOTweenComponent>();
            }
        }

        internal static void Update(float dt)
        {
            int n = s_Active.Count; // tweens created during this update start on the next one
            for (int i = 0; i < n && i < s_Active.Count; i++) { var t = s_Active[i]; if (!t.killed && !t.nested) t.Advance(dt); }
            s_Active.RemoveAll(t => t.killed || t.nested);
        }

        internal static void Clear() => s_Active.Clear();

        public static Sequence Sequence() => new Sequence();

        public static Core.TweenerCore<float, float, Plugins.Options.FloatOptions> To(Core.DOGetter<float> getter, Core.DOSetter<float> setter, float endValue, float duration)
            => new Core.TweenerCore<float, float, Plugins.Options.FloatOptions>(null, getter, setter, endValue, duration, (a, b, f) => a + (b - a) * f);
    }

    public sealed class DOTweenComponent : MonoBehaviour
    {
        /// <summary>
        /// Tweens advance only by scaled Time.deltaTime in Update, because DOTween's SetUpdate
        /// choices of unscaled, late or fixed updates are absent in this stub, so every tween halts
        /// while Time.timeScale is 0.
        /// </summary>
        void Update() => DOTween.Update(Time.deltaTime);
        void OnDestroy() => DOTween.Clear();
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public sealed class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        readonly DOGetter<T1> getter;
        readonly DOSetter<T1> setter;
        readonly T2 endValue;
        readonly Func<T1, T2, float, T1> lerp;
        T1 startValue;

        internal TweenerCore(object target, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, Func<T1, T2, float, T1> lerp)
        {
            this.target = target; this.getter = getter; this.setter = setter; this.endValue = endValue; this.duration = duration; this.lerp = lerp;
            DOTween.Add(this);
        }

        internal override bool Goto(float position)
        {
            if (target is UnityEngine.Object o && o == null) return false;
            try
            {
                if (!started) { startValue = getter(); started = true; }
                setter(lerp(startValue, endValue, duration <= 0 || position >= duration ? 1 : Evaluate(easeType, position / duration)));
                return true;
            }
            catch (Exception e)
            {
                if (!(target is UnityEngine.Object t && t == null)) Debug.LogWarning("DOTween safe mode: tween killed after an error ► " + e.Message);
                return false;
            }
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct VectorOptions { }
    public struct QuaternionOptions { }
    public struct ColorOptions { }
}
