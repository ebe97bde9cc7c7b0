// Replacement for DOTween (DG.Tweening): own code written from the game's calls. Tweens, sequences and their update loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, InSine, OutSine, InOutSine, OutQuad, InBack, OutBack, InOutBack }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum RotateMode { Fast, LocalAxisAdd }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled;
        internal bool killed;
        internal Action onComplete;
        private float position;
        private bool begun;
        private bool completed;

        // Delay plus every loop (an endless tween counts one loop).
        internal float FullLength => delay + duration * Math.Max(loops, 1);

        // Reads the start value; called once, when the delay ends.
        protected virtual void Begin()
        {
        }

        // Shows the tween at p (0..1) of loop number k.
        protected abstract void Evaluate(float p, int k);

        internal bool Step(float dt)
        {
            position += dt;
            return Goto(position);
        }

        // Shows the tween `pos` seconds after its creation; true once it is over (done or killed).
        internal bool Goto(float pos)
        {
            if (killed)
            {
                return true;
            }
            if (target is UnityEngine.Object o && !o)
            {
                killed = true;
                return true;
            }
            if (pos < delay)
            {
                return false;
            }
            if (!begun)
            {
                begun = true;
                Begin();
            }
            float t = pos - delay;
            bool done = loops >= 0 && t >= duration * loops;
            int k = done ? Math.Max(loops - 1, 0) : duration > 0 ? (int)(t / duration) : 0;
            float p = done || duration <= 0 ? 1 : (t - k * duration) / duration;
            if (loopType == LoopType.Yoyo && k % 2 == 1)
            {
                p = 1 - p;
            }
            Evaluate(p, k);
            if (done && !completed)
            {
                completed = true;
                onComplete?.Invoke();
            }
            return done;
        }
    }

    // Moves one value (carried as a Vector3; a float uses x) from its start to an end value.
    public sealed class Tweener : Tween
    {
        private readonly Func<Vector3> get;
        private readonly Action<Vector3> set;
        private readonly Vector3 endValue;
        internal bool isFrom;
        internal bool relative;
        internal bool shortestAngles;
        private Vector3 from;
        private Vector3 to;

        internal Tweener(object target, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float duration)
        {
            this.target = target;
            this.get = get;
            this.set = set;
            this.endValue = endValue;
            this.duration = duration;
            DOTween.Add(this);
        }

        protected override void Begin()
        {
            Vector3 now = get();
            from = now;
            to = relative ? now + endValue : endValue;
            if (shortestAngles)
            {
                to = new Vector3(Shortest(now.x, to.x), Shortest(now.y, to.y), Shortest(now.z, to.z));
            }
            if (isFrom)
            {
                from = endValue;
                to = now;
            }
        }

        protected override void Evaluate(float p, int k)
        {
            Vector3 value = Vector3.LerpUnclamped(from, to, Eases.Apply(ease, p));
            if (loopType == LoopType.Incremental)
            {
                value = value + (to - from) * k;
            }
            set(value);
        }

        // The end angle nearest to the start angle.
        private static float Shortest(float a, float b)
        {
            float d = (b - a) % 360;
            if (d > 180)
            {
                d -= 360;
            }
            else if (d < -180)
            {
                d += 360;
            }
            return a + d;
        }
    }

    // Children play one after another; the sequence as a whole can loop.
    public sealed class Sequence : Tween
    {
        private readonly List<Tween> children = new List<Tween>();

        internal Sequence()
        {
            DOTween.Add(this);
        }

        public Sequence Append(Tween t)
        {
            DOTween.Remove(t);
            children.Add(t);
            duration += t.FullLength;
            return this;
        }

        protected override void Evaluate(float p, int k)
        {
            // Only the sequence's linear position is used here, so an ease set on the sequence is
            // ignored. DOTween itself applies a sequence's ease to its whole timeline.
            float time = p * duration;
            float start = 0;
            foreach (Tween child in children)
            {
                child.Goto(time - start);
                start += child.FullLength;
            }
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenRunner runner;

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        // Kills every running tween whose target is this object.
        public static void Kill(object target)
        {
            foreach (Tween t in tweens)
            {
                if (ReferenceEquals(t.target, target))
                {
                    t.killed = true;
                }
            }
        }

        internal static void Add(Tween t)
        {
            // The updater is gone when the scene was reset: its old tweens go with it.
            if (!runner)
            {
                tweens.Clear();
                runner = new GameObject("[DOTween]").AddComponent<DOTweenRunner>();
            }
            tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            tweens.Remove(t);
        }

        internal static void Update()
        {
            // A copy: callbacks may start new tweens, which play from the next frame.
            foreach (Tween t in tweens.ToArray())
            {
                bool over;
                try
                {
                    over = t.Step(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                    over = true;
                }
                if (over)
                {
                    tweens.Remove(t);
                }
            }
        }
    }

    internal class DOTweenRunner : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update();
        }
    }

    public static class DOVirtual
    {
        // An empty sequence that only waits (scaled time).
        public static Tween DelayedCall(float delay, Action callback)
        {
            // DOTween's own DelayedCall ignores the time scale by default, while this one waits on
            // scaled time like the other tweens here.
            Sequence s = DOTween.Sequence();
            s.delay = delay;
            s.onComplete = callback;
            return s;
        }
    }

    internal static class Eases
    {
        private const float C1 = 1.70158f;
        private const float C2 = C1 * 1.525f;
        private const float C3 = C1 + 1;

        internal static float Apply(Ease ease, float p)
        {
            switch (ease)
            {
                case Ease.Linear: return p;
                case Ease.InSine: return 1 - MathF.Cos(p * MathF.PI / 2);
                case Ease.OutSine: return MathF.Sin(p * MathF.PI / 2);
                case Ease.InOutSine: return (1 - MathF.Cos(p * MathF.PI)) / 2;
                case Ease.InBack: return C3 * p * p * p - C1 * p * p;
                case Ease.OutBack: return 1 + C3 * (p - 1) * (p - 1) * (p - 1) + C1 * (p - 1) * (p - 1);
                case Ease.InOutBack:
                    return p < 0.5f
                        ? 2 * p * 2 * p * ((C2 + 1) * 2 * p - C2) / 2
                        : ((2 * p - 2) * (2 * p - 2) * ((C2 + 1) * (2 * p - 2) + C2) + 2) / 2;
                default: return 1 - (1 - p) * (1 - p);
            }
        }
    }
}
