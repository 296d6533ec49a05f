// Stand-in for DOTween (namespace DG.Tweening): a small working replacement written for this project,
// not the real library. Tweens and sequences advance when the engine stand-in calls
// DOTween.ManualUpdate once per frame.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public enum LoopType { Restart, Yoyo }

    /// <summary>
    /// Fast turns the shortest way to the given angles; the Add modes add the given angles to the
    /// current ones.
    /// </summary>
    public enum RotateMode { Fast, WorldAxisAdd, LocalAxisAdd }

    /// <summary>
    /// The easing curves the scripts name. Unset, the value of a field without initializer, eases
    /// like OutQuad, the default ease of tweeners.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InQuint, OutQuint,
        InExpo, OutExpo, InOutExpo, OutElastic, InBack, OutBack, InOutBack, OutBounce
    }

    /// <summary>
    /// Base of tweeners and sequences: delay, loops, callbacks, kill and complete. Time is counted
    /// from the tween's own start, its delay included.
    /// </summary>
    public abstract class Tween
    {
        internal float delay, duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal float overshoot = 1.70158f;
        internal bool ignoreTimeScale, started, completed, killed;
        internal Sequence parent;
        internal TweenCallback onStart, onUpdate, onComplete;

        internal Tween()
        {
            DOTween.Add(this);
        }

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; }
        }

        /// <summary>Reads the start value, once, when the delay is over.</summary>
        internal abstract void Startup();

        /// <summary>Shows the state at the given fraction of one loop (0 to 1, before easing).</summary>
        internal abstract void Render(float fraction, bool withCallbacks);

        /// <summary>
        /// Moves to the given time. withCallbacks only concerns a sequence's AppendCallback steps;
        /// OnStart, OnUpdate and OnComplete always fire.
        /// </summary>
        internal void Goto(float time, bool withCallbacks)
        {
            if (killed || time < delay)
                return;
            if (!started)
            {
                started = true;
                Startup();
                if (killed)
                    return;
                DOTween.Call(onStart);
                if (killed)
                    return;
            }
            bool done = duration <= 0 || (loops >= 0 && time >= FullDuration);
            int loop = done ? Math.Max(loops, 1) - 1 : (int)((time - delay) / duration);
            float position = done ? duration : time - delay - loop * duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
                position = duration - position;
            Render(duration > 0 ? position / duration : 1, withCallbacks);
            if (killed)
                return;
            DOTween.Call(onUpdate);
            if (done && !completed && !killed)
            {
                completed = true;
                DOTween.Call(onComplete);
            }
        }

        /// <summary>Stops the tween for good; with complete it first jumps to the end and fires OnComplete.</summary>
        public void Kill(bool complete = false)
        {
            if (killed)
                return;
            if (complete && loops >= 0)
                Goto(FullDuration, false);
            killed = true;
        }

        /// <summary>
        /// Jumps to the end and fires OnComplete; withCallbacks also fires a sequence's remaining
        /// AppendCallback steps. A completed tween is killed.
        /// </summary>
        public void Complete(bool withCallbacks = false)
        {
            if (killed || loops < 0)
                return;
            Goto(FullDuration, withCallbacks);
            if (parent == null)
                killed = true;
        }

        /// <summary>Robert Penner's easing equations; overshoot is the Back overshoot or the Elastic amplitude.</summary>
        internal static float Evaluate(Ease ease, float t, float overshoot)
        {
            if (t <= 0)
                return 0;
            if (t >= 1)
                return 1;
            const double HalfPi = Math.PI / 2;
            double s = overshoot;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return (float)(1 - Math.Cos(t * HalfPi));
                case Ease.OutSine: return (float)Math.Sin(t * HalfPi);
                case Ease.InOutSine: return (float)(-0.5 * (Math.Cos(Math.PI * t) - 1));
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad:
                    return t < 0.5f ? 2 * t * t : -0.5f * ((2 * t - 1) * (2 * t - 3) - 1);
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.OutQuint:
                    t -= 1;
                    return t * t * t * t * t + 1;
                case Ease.InExpo: return (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return (float)(1 - Math.Pow(2, -10 * t));
                case Ease.InOutExpo:
                    return t < 0.5f
                        ? (float)(0.5 * Math.Pow(2, 10 * (2 * t - 1)))
                        : (float)(0.5 * (2 - Math.Pow(2, -10 * (2 * t - 1))));
                case Ease.OutElastic:
                {
                    const double Period = 0.3;
                    double a = s, shift;
                    if (a < 1)
                    {
                        a = 1;
                        shift = Period / 4;
                    }
                    else
                        shift = Period / (2 * Math.PI) * Math.Asin(1 / a);
                    return (float)(a * Math.Pow(2, -10 * t) * Math.Sin((t - shift) * (2 * Math.PI) / Period) + 1);
                }
                case Ease.InBack: return (float)(t * t * ((s + 1) * t - s));
                case Ease.OutBack:
                    t -= 1;
                    return (float)(t * t * ((s + 1) * t + s) + 1);
                case Ease.InOutBack:
                {
                    double u = t * 2;
                    s *= 1.525;
                    if (u < 1)
                        return (float)(0.5 * (u * u * ((s + 1) * u - s)));
                    u -= 2;
                    return (float)(0.5 * (u * u * ((s + 1) * u + s) + 2));
                }
                case Ease.OutBounce:
                    if (t < 1 / 2.75f)
                        return 7.5625f * t * t;
                    if (t < 2 / 2.75f)
                    {
                        t -= 1.5f / 2.75f;
                        return 7.5625f * t * t + 0.75f;
                    }
                    if (t < 2.5f / 2.75f)
                    {
                        t -= 2.25f / 2.75f;
                        return 7.5625f * t * t + 0.9375f;
                    }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
                default: // OutQuad, and Unset
                    return -t * (t - 2);
            }
        }
    }

    /// <summary>A tween of one value of a target, from its value when the tween starts to an end value.</summary>
    public abstract class Tweener : Tween
    {
        internal bool relative;
        internal object target;

        /// <summary>Sets the target to the end value at once and plays back to the value it held.</summary>
        internal abstract void SetFrom();

        /// <summary>True once the target, a UnityEngine.Object, has been destroyed.</summary>
        internal bool TargetGone()
        {
            return target is UnityEngine.Object o && o == null;
        }
    }

    /// <summary>
    /// Steps placed on one timeline. Nested tweens are driven by the sequence, not on their own;
    /// a tween's delay places it later inside the sequence.
    /// </summary>
    public sealed class Sequence : Tween
    {
        sealed class Step
        {
            internal float at;
            internal Tween tween;
            internal TweenCallback callback;
            internal bool fired;
        }

        readonly List<Step> steps = new List<Step>();
        float lastAt;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        Sequence Place(float at, Tween t)
        {
            if (t == null)
                return this;
            t.parent = this;
            steps.Add(new Step { at = at, tween = t });
            lastAt = at;
            duration = Math.Max(duration, at + t.FullDuration);
            return this;
        }

        /// <summary>Adds the tween at the end.</summary>
        public Sequence Append(Tween t)
        {
            return Place(duration, t);
        }

        /// <summary>Starts the tween with the step appended, inserted or prepended just before it.</summary>
        public Sequence Join(Tween t)
        {
            return Place(lastAt, t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            return Place(atPosition, t);
        }

        /// <summary>Adds the tween at the start and moves everything else later by its length.</summary>
        public Sequence Prepend(Tween t)
        {
            if (t == null)
                return this;
            float length = t.FullDuration;
            foreach (Step step in steps)
                step.at += length;
            duration += length;
            Place(0, t);
            steps.Insert(0, steps[steps.Count - 1]);
            steps.RemoveAt(steps.Count - 1);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            if (callback == null)
                return this;
            steps.Add(new Step { at = duration, callback = callback });
            lastAt = duration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            lastAt = duration;
            duration += interval;
            return this;
        }

        internal override void Startup()
        {
        }

        internal override void Render(float fraction, bool withCallbacks)
        {
            bool end = fraction >= 1;
            float to = Evaluate(ease, fraction, overshoot) * duration;
            for (int i = 0; i < steps.Count && !killed; i++)
            {
                Step step = steps[i];
                if (!end && to < step.at)
                    continue;
                if (step.tween != null)
                {
                    if (!step.tween.completed)
                        step.tween.Goto(end ? step.tween.FullDuration : to - step.at, withCallbacks);
                }
                else if (!step.fired)
                {
                    step.fired = true;
                    if (withCallbacks)
                        DOTween.Call(step.callback);
                }
            }
        }
    }

    /// <summary>Creates sequences and value tweens, and runs every tween once per frame.</summary>
    public static class DOTween
    {
        static readonly List<Tween> running = new List<Tween>();
        static readonly List<Tween> created = new List<Tween>();

        internal static void Add(Tween t)
        {
            created.Add(t);
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return new TweenerCore<int>(null, getter, setter, endValue, duration,
                (a, b, t) => (int)Math.Round(a + (b - a) * t), (a, b) => a + b);
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float>(null, getter, setter, endValue, duration,
                (a, b, t) => a + (b - a) * t, (a, b) => a + b);
        }

        /// <summary>
        /// Called by the engine stand-in once per frame, after the scripts' updates. deltaTime is
        /// already scaled by Time.timeScale. Tweens created since the last call start now; tweens
        /// created during this call wait for the next one.
        /// </summary>
        public static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
        {
            running.AddRange(created);
            created.Clear();
            for (int i = 0; i < running.Count; i++)
            {
                Tween t = running[i];
                if (t.killed || t.parent != null)
                    continue;
                t.elapsed += t.ignoreTimeScale ? unscaledDeltaTime : deltaTime;
                t.Goto(t.elapsed, true);
                if (t.completed)
                    t.killed = true;
            }
            running.RemoveAll(t => t.killed || t.parent != null);
        }

        /// <summary>Like DOTween's safe mode, an error inside a callback is logged and play goes on.</summary>
        internal static void Call(TweenCallback callback)
        {
            if (callback == null)
                return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("DOTween: error in a tween callback: " + e);
            }
        }
    }
}
