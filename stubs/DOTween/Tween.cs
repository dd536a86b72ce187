// Stand-in for DOTween (DG.Tweening): tweens advanced each frame by Time.deltaTime from a hidden "[DOTween]" runner object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        UnityEngine.Object target;
        float duration;
        float elapsed;
        bool started;
        Action startup;
        Action<float> apply;
        internal Func<float, float> ease;
        internal TweenCallback onComplete;

        /// <summary>startup reads the start values on the first update, as DOTween does; apply sets the value for an eased progress.</summary>
        internal void Setup(UnityEngine.Object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
            DOTweenComponent.Add(this);
        }

        /// <summary>Leaves the runner when done (before OnComplete runs) or when its target is destroyed.</summary>
        internal void Step(float deltaTime)
        {
            if (target == null)
            {
                DOTweenComponent.Remove(this);
                return;
            }
            if (!started)
            {
                started = true;
                startup();
            }
            elapsed = Mathf.Min(elapsed + deltaTime, duration);
            apply(ease(duration > 0f ? elapsed / duration : 1f));
            if (elapsed < duration)
            {
                return;
            }
            DOTweenComponent.Remove(this);
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }

    /// <summary>Eases out (quadratic) by default, as DOTween's default ease.</summary>
    public sealed class Tweener : Tween
    {
        internal Tweener()
        {
            ease = p => p * (2f - p);
        }
    }

    public sealed class Sequence : Tween
    {
        internal Sequence()
        {
            ease = p => p;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.ease = animCurve.Evaluate;
            return t;
        }
    }

    sealed class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent instance;
        static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            tweens.Remove(t);
        }

        /// <summary>A tween that throws is logged and dropped; the others go on, as in DOTween's safe mode.</summary>
        void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                try
                {
                    t.Step(Time.deltaTime);
                }
                catch (Exception e)
                {
                    Remove(t);
                    Debug.LogException(e);
                }
            }
        }
    }
}
