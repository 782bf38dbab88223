// Stand-in for DOTween: the tweens that the game starts, advanced by the engine stand-in's frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public enum LoopType { Yoyo }

    public delegate void TweenCallback();

    public abstract class Tweener
    {
        static List<Tweener> running = new List<Tweener>();
        readonly UnityEngine.Object target;
        readonly float duration;
        float elapsed;
        int loops = 1;
        TweenCallback onComplete;

        protected Tweener(UnityEngine.Object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            running.Add(this);
        }

        public Tweener SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        // t runs from 0 (the start value) to 1 (the end value).
        protected abstract void Apply(float t);

        internal static void UpdateAll(float deltaTime)
        {
            foreach (Tweener tween in running.ToArray())
                tween.Advance(deltaTime);
        }

        void Advance(float deltaTime)
        {
            if (target == null)
            {
                running.Remove(this);
                return;
            }
            elapsed += deltaTime;
            int loop = (int)(elapsed / duration);
            if (loops != -1 && loop >= loops)
            {
                running.Remove(this);
                Apply(loops % 2);
                onComplete?.Invoke();
                return;
            }
            float t = elapsed / duration - loop;
            Apply(loop % 2 == 0 ? t : 1 - t);
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// Tweens here move linearly, from the value read at creation to the end value, while
        /// DOTween by default eases them (Ease.OutQuad).
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            new TweenerCore<Vector3>(target, target.position, v => target.position = v, endValue, duration, Interpolation.Lerp);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            new TweenerCore<Vector3>(target, target.localScale, v => target.localScale = v, endValue, duration, Interpolation.Lerp);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration) =>
            new TweenerCore<Vector3>(target, target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, Interpolation.Lerp);

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            new TweenerCore<float>(target, target.color.a, a => target.color.a = a, endValue, duration, Interpolation.Lerp);
    }
}

namespace DG.Tweening.Core
{
    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T> : Tweener
    {
        readonly T startValue, endValue;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;

        internal TweenerCore(UnityEngine.Object target, T startValue, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
            : base(target, duration)
        {
            this.startValue = startValue;
            this.setter = setter;
            this.endValue = endValue;
            this.lerp = lerp;
        }

        protected override void Apply(float t) => setter(lerp(startValue, endValue, t));
    }
}

namespace DG.Tweening.Plugins.Options
{
    // How each kind of value moves between its start and end values.
    public static class Interpolation
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * t;

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
    }
}
