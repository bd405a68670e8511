// Stand-in for the DOTween tween library (no plug-in here): value tweens, sequences and the Transform
// shortcuts that the scripts call, played over the engine stand-in's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }

    public enum LoopType { Restart, Yoyo }

    /// <summary>Easing curves. A tween eases linearly unless SetEase says otherwise.</summary>
    public enum Ease { Linear, InExpo }

    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    /// <summary>
    /// A tween or a sequence. Its time runs after its delay; each loop plays the tween once (a Yoyo
    /// loop of odd index plays it backwards). A top-level tween is driven by the frames; a tween
    /// placed in a sequence is driven by the sequence's time.
    /// </summary>
    public abstract class Tween
    {
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.Linear;
        internal bool relative;
        internal TweenCallback onComplete;
        internal UnityEngine.Object target;
        internal Sequence owner;
        internal bool killed;
        internal bool finished;

        float delayElapsed;
        float position;
        int lastLoop;
        bool started;
        bool atEnd;

        /// <summary>Length of one loop, without the delay.</summary>
        internal abstract float LoopDuration { get; }

        /// <summary>Takes the start values, the first time the tween plays.</summary>
        internal abstract void OnStart();

        /// <summary>Shows the state at time t (0..LoopDuration) of one forward loop.</summary>
        internal abstract void Render(float t);

        /// <summary>Length of all loops, without the delay (infinite for endless loops).</summary>
        public float Duration()
        {
            return loops < 0 ? float.PositiveInfinity : LoopDuration * loops;
        }

        /// <summary>Time taken inside a sequence: the delay and the loops (an endless tween counts one loop).</summary>
        internal float Span
        {
            get { return delay + (loops < 0 ? LoopDuration : LoopDuration * loops); }
        }

        internal bool Started
        {
            get { return started; }
        }

        /// <summary>True when the tween has a target and the engine has destroyed it.</summary>
        internal virtual bool TargetLost()
        {
            return (object)target != null && target == null;
        }

        /// <summary>One frame of a top-level tween: the delay runs first, then the tween's time.</summary>
        internal void Advance(float dt)
        {
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
            }
            Goto(position + dt);
            if (atEnd) finished = true;
        }

        /// <summary>Moves to time p after the delay (loops included) and shows that state.</summary>
        internal void Goto(float p)
        {
            if (!started)
            {
                started = true;
                OnStart();
            }
            float d = LoopDuration;
            float total = Duration();
            bool done = p >= total;
            if (done) p = total;
            if (p < 0) p = 0;

            int loop;
            float local;
            if (d <= 0)
            {
                loop = 0;
                local = 0;
            }
            else if (done)
            {
                loop = loops - 1;
                local = d;
            }
            else
            {
                loop = (int)Math.Floor(p / d);
                local = p - loop * d;
            }

            // A frame that crosses into a new loop first shows the end of the loop it leaves.
            if (loop > lastLoop && d > 0) RenderLoop(lastLoop, d);
            lastLoop = loop;
            RenderLoop(loop, d <= 0 ? 0 : local);
            position = p;

            // Endless loops keep their time small, keeping the direction of the loop.
            if (loops < 0 && loop >= 2)
            {
                int wrap = loop - loop % 2;
                position -= wrap * d;
                lastLoop -= wrap;
            }

            if (done && !atEnd && onComplete != null)
            {
                atEnd = true;
                onComplete();
            }
            atEnd = done;
        }

        void RenderLoop(int loop, float local)
        {
            float d = LoopDuration;
            bool backwards = loopType == LoopType.Yoyo && loop % 2 == 1;
            Render(backwards ? d - local : local);
        }

        internal static float Eased(Ease ease, float k)
        {
            if (k <= 0) return 0;
            if (k >= 1) return 1;
            switch (ease)
            {
                case Ease.InExpo: return (float)Math.Pow(2, 10 * (k - 1));
                default: return k;
            }
        }
    }

    /// <summary>A tween of one value (a float is kept in x) between a start and an end.</summary>
    public class Tweener : Tween
    {
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        readonly Vector3 endValue;
        readonly float duration;
        readonly bool hasGivenStart;
        readonly Vector3 givenStart;
        readonly bool angles;
        Vector3 from;
        Vector3 to;

        internal Tweener(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration,
            bool hasGivenStart, Vector3 givenStart, bool angles)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.hasGivenStart = hasGivenStart;
            this.givenStart = givenStart;
            this.angles = angles;
        }

        internal override float LoopDuration
        {
            get { return duration; }
        }

        internal override void OnStart()
        {
            from = hasGivenStart ? givenStart : getter();
            to = relative ? from + endValue : endValue;
            if (angles && !relative)
            {
                // Rotations turn the short way round on each axis.
                to = new Vector3(from.x + ShortAngle(to.x - from.x), from.y + ShortAngle(to.y - from.y),
                    from.z + ShortAngle(to.z - from.z));
            }
        }

        internal override void Render(float t)
        {
            float k = Eased(ease, duration <= 0 ? 1 : t / duration);
            setter(from + (to - from) * k);
        }

        static float ShortAngle(float delta)
        {
            float a = delta % 360f;
            if (a > 180f) a -= 360f;
            if (a <= -180f) a += 360f;
            return a;
        }
    }

    /// <summary>Tweens placed on one time line and played as one tween.</summary>
    public class Sequence : Tween
    {
        readonly List<Tween> children = new List<Tween>();
        readonly List<float> starts = new List<float>();
        float length;
        float lastAppendStart;

        internal override float LoopDuration
        {
            get { return length; }
        }

        /// <summary>Places the tween after the current end.</summary>
        public Sequence Append(Tween t)
        {
            lastAppendStart = length;
            return Place(length, t);
        }

        /// <summary>Places the tween at the start of the last appended one.</summary>
        public Sequence Join(Tween t)
        {
            return Place(lastAppendStart, t);
        }

        /// <summary>Places the tween at the given time.</summary>
        public Sequence Insert(float atPosition, Tween t)
        {
            return Place(atPosition, t);
        }

        Sequence Place(float at, Tween t)
        {
            if (t == null || t.owner != null || t.killed || t == this) return this;
            TweenRunner.Remove(t);
            t.owner = this;
            children.Add(t);
            starts.Add(at);
            length = Math.Max(length, at + t.Span);
            return this;
        }

        internal override void OnStart()
        {
        }

        internal override void Render(float t)
        {
            for (int i = 0; i < children.Count; i++)
            {
                Tween child = children[i];
                float local = t - starts[i] - child.delay;
                if (local < 0)
                {
                    // Before its start a child shows its start state once it has played.
                    if (child.Started) child.Goto(0);
                    continue;
                }
                child.Goto(Math.Min(local, child.Span - child.delay));
            }
        }

        internal override bool TargetLost()
        {
            foreach (Tween child in children)
            {
                if (child.TargetLost()) return true;
            }
            return false;
        }
    }

    public static class DOTween
    {
        /// <summary>Settings of the library; the stand-in has none to set (it kills tweens of destroyed targets).</summary>
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
        {
            TweenRunner.Hook();
        }

        /// <summary>Tweens a float from a given start to the end, handing each value to the setter.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return TweenRunner.Add(new Tweener(null, v => setter(v.x), new Vector3(endValue, 0, 0), duration,
                true, new Vector3(startValue, 0, 0), false));
        }

        /// <summary>Tweens a Vector3 from the getter's value (read when the tween starts) to the end.</summary>
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return TweenRunner.Add(new Tweener(() => getter(), v => setter(v), endValue, duration,
                false, new Vector3(), false));
        }

        public static Sequence Sequence()
        {
            return TweenRunner.Add(new Sequence());
        }
    }

    /// <summary>Tweens of a Transform; each is killed when its Transform is destroyed.</summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return On(t, () => t.position, v => t.position = v, endValue, duration);
        }

        public static Tweener DOMoveX(this Transform t, float endValue, float duration)
        {
            return On(t, () => new Vector3(t.position.x, 0, 0),
                v => { Vector3 p = t.position; p.x = v.x; t.position = p; },
                new Vector3(endValue, 0, 0), duration);
        }

        public static Tweener DOMoveY(this Transform t, float endValue, float duration)
        {
            return On(t, () => new Vector3(t.position.y, 0, 0),
                v => { Vector3 p = t.position; p.y = v.x; t.position = p; },
                new Vector3(endValue, 0, 0), duration);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            return On(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
        }

        /// <summary>Turns to the given Euler angles.</summary>
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration)
        {
            Tweener tween = new Tweener(() => t.eulerAngles, v => t.rotation = Quaternion.Euler(v.x, v.y, v.z),
                endValue, duration, false, new Vector3(), true);
            tween.target = t;
            return TweenRunner.Add(tween);
        }

        public static Tweener DOScaleY(this Transform t, float endValue, float duration)
        {
            return On(t, () => new Vector3(t.localScale.y, 0, 0),
                v => { Vector3 s = t.localScale; s.y = v.x; t.localScale = s; },
                new Vector3(endValue, 0, 0), duration);
        }

        static Tweener On(Transform t, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            Tweener tween = new Tweener(getter, setter, endValue, duration, false, new Vector3(), false);
            tween.target = t;
            return TweenRunner.Add(tween);
        }
    }

    /// <summary>Settings of a tween, chained after its creation.</summary>
    public static class TweenSettingsExtensions
    {
        /// <summary>The end value becomes an offset from the value the tween starts with.</summary>
        public static T SetRelative<T>(this T t) where T : Tween
        {
            t.relative = true;
            return t;
        }

        /// <summary>Plays the tween the given number of times (-1 for ever).</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    /// <summary>
    /// Plays the top-level tweens, each frame by the frame's time; forgets them all when the engine
    /// resets. A tween whose target was destroyed, or whose setter fails, is killed.
    /// </summary>
    internal static class TweenRunner
    {
        static readonly List<Tween> live = new List<Tween>();
        static bool hooked;

        internal static void Hook()
        {
            if (hooked) return;
            hooked = true;
            Engine.FrameUpdate += Frame;
            Engine.Resetting += Clear;
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            Hook();
            live.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween)
        {
            live.Remove(tween);
        }

        static void Clear()
        {
            foreach (Tween t in live) t.killed = true;
            live.Clear();
        }

        static void Frame()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in live.ToArray())
            {
                if (t.killed || t.owner != null || !live.Contains(t)) continue;
                if (t.TargetLost())
                {
                    Kill(t);
                    continue;
                }
                try
                {
                    t.Advance(dt);
                }
                catch (Exception e)
                {
                    // Safe mode, as in the library: a tween whose setter fails (its object was
                    // destroyed with the scene) is killed with a note and the others still play.
                    Kill(t);
                    Engine.Report("[tween] killed: " + e.Message);
                    continue;
                }
                if (t.finished) Kill(t);
            }
        }

        static void Kill(Tween t)
        {
            t.killed = true;
            live.Remove(t);
        }
    }
}
