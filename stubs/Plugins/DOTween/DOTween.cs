// Stand-in for the DOTween plug-in: scale tweens on transforms and color tweens on UI Text and
// Image, with the settings the game's scripts chain on them (SetUpdate, SetDelay, SetEase,
// OnComplete, TweenParams/SetAs). A hidden runner object advances every live tween once a frame.
// Every ease is played as linear interpolation; the ease value is accepted and not used.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        OutElastic
    }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal bool isIndependentUpdate;
        internal TweenCallback onComplete;

        private bool started;
        private float delayElapsed;
        private float elapsed;
        private int completedLoops;

        internal abstract void Startup();

        internal abstract void Apply(float position);

        // Advances the tween by dt seconds; true once it has played all its loops.
        internal bool Step(float dt)
        {
            if (!started)
            {
                delayElapsed += dt;
                if (delayElapsed < delay)
                {
                    return false;
                }
                dt = delayElapsed - delay;
                started = true;
                Startup();
            }

            elapsed += dt;
            if (duration <= 0)
            {
                Apply(1f);
                return true;
            }
            while (elapsed >= duration && (loops < 0 || completedLoops + 1 < loops))
            {
                elapsed -= duration;
                completedLoops++;
            }
            if (loops >= 0 && elapsed >= duration)
            {
                Apply(1f);
                return true;
            }
            Apply(elapsed / duration);
            return false;
        }
    }

    public abstract class Tweener : Tween
    {
    }

    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> getter;
        private readonly Action<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private readonly T endValue;
        private T startValue;

        public ValueTweener(UnityEngine.Object target, Func<T> getter, Action<T> setter,
            Func<T, T, float, T> lerp, T endValue, float duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.lerp = lerp;
            this.endValue = endValue;
            this.duration = duration;
        }

        // The start value is read when the tween starts playing, i.e. after its delay.
        internal override void Startup()
        {
            startValue = getter();
        }

        internal override void Apply(float position)
        {
            setter(lerp(startValue, endValue, position));
        }
    }

    public class TweenParams
    {
        internal int loops = 1;
        internal bool isIndependentUpdate;

        // loops -1 plays forever.
        public TweenParams SetLoops(int loops)
        {
            this.loops = loops == 0 ? 1 : loops;
            return this;
        }

        public TweenParams SetEase(Ease ease)
        {
            return this;
        }

        public TweenParams SetUpdate(bool isIndependentUpdate)
        {
            this.isIndependentUpdate = isIndependentUpdate;
            return this;
        }
    }

    public static class TweenSettingsExtensions
    {
        // true: the tween runs on unscaled time, so it plays while Time.timeScale is 0.
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        // One callback per tween: a later call replaces the earlier one.
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetAs<T>(this T t, TweenParams tweenParams) where T : Tween
        {
            t.loops = tweenParams.loops;
            t.isIndependentUpdate = tweenParams.isIndependentUpdate;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return TweenRunner.Add(new ValueTweener<Vector3>(target,
                () => target.localScale, v => target.localScale = v, Vector3.Lerp,
                new Vector3(endValue, endValue, endValue), duration));
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return DOScaleAxis(target, 0, endValue, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return DOScaleAxis(target, 1, endValue, duration);
        }

        private static Tweener DOScaleAxis(Transform target, int axis, float endValue, float duration)
        {
            return TweenRunner.Add(new ValueTweener<float>(target,
                () => target.localScale[axis],
                v =>
                {
                    Vector3 scale = target.localScale;
                    scale[axis] = v;
                    target.localScale = scale;
                },
                Mathf.Lerp, endValue, duration));
        }

        public static Tweener DOColor(this Text target, Color endValue, float duration)
        {
            return TweenRunner.Add(new ValueTweener<Color>(target,
                () => target.color, v => target.color = v, Color.Lerp, endValue, duration));
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return TweenRunner.Add(new ValueTweener<Color>(target,
                () => target.color, v => target.color = v, Color.Lerp, endValue, duration));
        }
    }

    // The hidden runner: made on first use and kept across scene loads.
    internal sealed class TweenRunner : MonoBehaviour
    {
        private static TweenRunner instance;
        private static readonly List<Tween> tweens = new List<Tween>();
        private readonly List<Tween> stepping = new List<Tween>();

        internal static Tweener Add(Tweener tween)
        {
            if (instance == null)
            {
                // A destroyed runner's tweens belong to a world that is gone.
                tweens.Clear();
                var runnerObject = new GameObject("[DOTween]");
                DontDestroyOnLoad(runnerObject);
                instance = runnerObject.AddComponent<TweenRunner>();
            }
            tweens.Add(tween);
            return tween;
        }

        private void Update()
        {
            stepping.Clear();
            stepping.AddRange(tweens);
            foreach (Tween tween in stepping)
            {
                if (tween.target == null)
                {
                    // Its target was destroyed: dropped without its callback.
                    tweens.Remove(tween);
                    continue;
                }
                if (tween.Step(tween.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime))
                {
                    tweens.Remove(tween);
                    if (tween.onComplete != null)
                    {
                        tween.onComplete();
                    }
                }
            }
        }
    }
}
