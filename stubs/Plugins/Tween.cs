// Stand-in for the tween plug-in: tweens of Vector2/Vector3 advanced each frame by a hidden runner object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRuby.Tween
{
    /// <summary>
    /// Each factory call builds a tween that blends start toward end by the eased fraction of
    /// elapsed time. The tween is registered with one runner, which is created on first use and
    /// kept across scene loads. The runner drops a tween once it reaches its end or once its key,
    /// when that key is an engine object, is destroyed.
    /// </summary>
    public interface ITween<T>
    {
        T CurrentValue { get; }
    }

    public class Tween<T> : ITween<T>
    {
        private readonly object key;
        private readonly T start, end;
        private readonly float duration;
        private readonly Func<float, float> scale;
        private readonly Func<T, T, float, T> lerp;
        private readonly Action<ITween<T>> progress;
        private float elapsed;

        internal Tween(object key, T start, T end, float duration, Func<float, float> scale, Func<T, T, float, T> lerp,
            Action<ITween<T>> progress)
        {
            this.key = key; this.start = start; this.end = end; this.duration = duration; this.scale = scale ?? TweenScaleFunctions.Linear;
            this.lerp = lerp; this.progress = progress;
            CurrentValue = start;
        }

        public T CurrentValue { get; private set; }

        // Returns false once the tween has finished or its key object is destroyed.
        internal bool Advance(float deltaTime)
        {
            if (key is UnityEngine.Object owner && owner == null) return false;
            elapsed += deltaTime;
            float t = duration > 0f ? Math.Min(1f, elapsed / duration) : 1f;
            CurrentValue = lerp(start, end, scale(t));
            progress?.Invoke(this);
            return t < 1f;
        }
    }

    public static class TweenFactory
    {
        public static Tween<Vector2> Tween(object key, Vector2 start, Vector2 end, float duration, Func<float, float> scaleFunc,
            Action<ITween<Vector2>> progress)
            => TweenRunner.Add(new Tween<Vector2>(key, start, end, duration, scaleFunc, (a, b, t) => a + (b - a) * t, progress));

        public static Tween<Vector3> Tween(object key, Vector3 start, Vector3 end, float duration, Func<float, float> scaleFunc,
            Action<ITween<Vector3>> progress)
            => TweenRunner.Add(new Tween<Vector3>(key, start, end, duration, scaleFunc, (a, b, t) => a + (b - a) * t, progress));
    }

    internal class TweenRunner : MonoBehaviour
    {
        private static TweenRunner runner;
        private readonly List<Func<float, bool>> tweens = new List<Func<float, bool>>();

        internal static Tween<T> Add<T>(Tween<T> tween)
        {
            if (runner == null)
            {
                var go = new GameObject("TweenRunner");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            runner.tweens.Add(tween.Advance);
            return tween;
        }

        private void Update()
        {
            foreach (var tween in tweens.ToArray())
                if (!tween(Time.deltaTime)) tweens.Remove(tween);
        }
    }

    public static class TweenScaleFunctions
    {
        public static float Linear(float t) => t;
        public static float QuadraticEaseIn(float t) => t * t;
        public static float QuadraticEaseOut(float t) => 1f - QuadraticEaseIn(1f - t);
        public static float QuadraticEaseInOut(float t) => InOut(QuadraticEaseIn, t);
        public static float CubicEaseIn(float t) => t * t * t;
        public static float CubicEaseOut(float t) => 1f - CubicEaseIn(1f - t);
        public static float CubicEaseInOut(float t) => InOut(CubicEaseIn, t);
        public static float QuarticEaseIn(float t) => t * t * t * t;
        public static float QuarticEaseOut(float t) => 1f - QuarticEaseIn(1f - t);
        public static float QuarticEaseInOut(float t) => InOut(QuarticEaseIn, t);
        public static float QuinticEaseIn(float t) => t * t * t * t * t;
        public static float QuinticEaseOut(float t) => 1f - QuinticEaseIn(1f - t);
        public static float QuinticEaseInOut(float t) => InOut(QuinticEaseIn, t);
        public static float SineEaseIn(float t) => 1f - MathF.Cos(t * MathF.PI / 2f);
        public static float SineEaseOut(float t) => MathF.Sin(t * MathF.PI / 2f);
        public static float SineEaseInOut(float t) => (1f - MathF.Cos(t * MathF.PI)) / 2f;

        // The ease-in curve over the first half, mirrored over the second.
        private static float InOut(Func<float, float> easeIn, float t)
            => t < 0.5f ? easeIn(t * 2f) / 2f : 1f - easeIn((1f - t) * 2f) / 2f;
    }
}
