// Stand-in for the DOTween tween library: the members src/ calls, working for real on frame time.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { OutQuad, InOutSine }

    public class Tween
    {
        internal float duration, elapsed;
        internal int loops = 1, loop;
        internal bool killed;
        Ease ease;
        TweenCallback onComplete;

        internal Tween() => DOTween.tweens.Add(this);

        public Tween SetEase(Ease e) { ease = e; return this; }
        /// <summary>
        /// A count of -1 runs a single loop in this stub, unlike DOTween, where -1 loops forever.
        /// </summary>
        public Tween SetLoops(int n) { loops = n; return this; }
        public Tween OnComplete(TweenCallback callback) { onComplete = callback; return this; }
        public Tween Play() => this;

        // Runs dt seconds on; returns the time left over once the tween is done, else -1.
        internal float advance(float dt)
        {
            while (true)
            {
                dt = run(dt);
                if (dt < 0 || killed) return -1;
                if (++loop >= loops) { onComplete?.Invoke(); return dt; }
                reset();
            }
        }

        // One loop: sets the value, eased, for the time elapsed.
        internal virtual float run(float dt)
        {
            elapsed += dt;
            float f = Math.Min(elapsed / duration, 1);
            apply(ease == Ease.InOutSine ? (1 - MathF.Cos(MathF.PI * f)) / 2 : f * (2 - f));
            return elapsed < duration ? -1 : elapsed - duration;
        }

        internal virtual void apply(float f) { }
        internal virtual void reset() => elapsed = 0;
        internal virtual void kill() => killed = true;
    }

    public class Tweener : Tween
    {
        readonly Action begin;
        readonly Action<float> set;
        bool begun;

        internal Tweener(float duration, Action begin, Action<float> set) { this.duration = duration; this.begin = begin; this.set = set; }

        internal override void apply(float f)
        {
            if (!begun) { begun = true; begin(); }
            set(f);
        }
    }

    public class Sequence : Tween
    {
        readonly List<Tween> parts = new();
        int at;

        public Sequence Append(Tween t)
        {
            DOTween.tweens.Remove(t);
            parts.Add(t);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback) => Append(new Tween().OnComplete(callback));

        internal override float run(float dt)
        {
            for (; at < parts.Count; at++)
            {
                dt = parts[at].advance(dt);
                if (dt < 0 || killed) return -1;
            }
            return dt;
        }

        internal override void reset()
        {
            at = 0;
            foreach (var p in parts) { p.loop = 0; p.reset(); }
        }

        internal override void kill()
        {
            base.kill();
            foreach (var p in parts) p.kill();
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new();

        public static Sequence Sequence() => new Sequence();

        // Stops every tween.
        public static void Clear()
        {
            foreach (var t in tweens) t.kill();
            tweens.Clear();
        }

        // Called by the engine every frame.
        public static void update(float dt)
        {
            foreach (var t in tweens.ToList())
                if (!t.killed && t.advance(dt) >= 0) tweens.Remove(t);
        }

        public static Tweener DOScale(this Transform t, float end, float duration)
        {
            var from = Vector3.zero;
            return new Tweener(duration, () => from = t.localScale, f => t.localScale = from + (new Vector3(end, end, end) - from) * f);
        }

        public static Tweener DOColor(this Camera c, Color end, float duration)
        {
            var from = end;
            return new Tweener(duration, () => from = c.backgroundColor, f => c.backgroundColor = new Color(
                from.r + (end.r - from.r) * f, from.g + (end.g - from.g) * f, from.b + (end.b - from.b) * f, from.a + (end.a - from.a) * f));
        }
    }
}
