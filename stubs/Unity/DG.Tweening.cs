// Replacement for DOTween (namespace DG.Tweening): Transform.DOMove moves the transform in a straight line over
// scaled time (the engine runs the tweens each frame), SetEase(Ease.Linear), OnComplete once it arrives.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear
    }

    public delegate void TweenCallback();

    public class Tweener
    {
        internal static readonly List<Tweener> active = new List<Tweener>();
        private readonly Transform target;
        private readonly Vector3 from;
        private readonly Vector3 to;
        private readonly float duration;
        private float elapsed;
        private TweenCallback onComplete;

        internal Tweener(Transform target, Vector3 to, float duration)
        {
            this.target = target;
            from = target.position;
            this.to = to;
            this.duration = duration;
            active.Add(this);
        }

        // Linear is the only ease the scripts ask for, and the only one there is.
        public Tweener SetEase(Ease ease) => this;

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        internal static void UpdateAll(float deltaTime)
        {
            foreach (Tweener t in active.ToArray())
            {
                if (t.target == null)
                {
                    active.Remove(t);
                    continue;
                }
                t.elapsed += deltaTime;
                float k = t.duration > 0f ? t.elapsed / t.duration : 1f;
                t.target.position = Vector3.Lerp(t.from, t.to, k);
                if (k >= 1f)
                {
                    active.Remove(t);
                    t.onComplete?.Invoke();
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) => new Tweener(target, endValue, duration);
    }
}
