// Stand-in for the Tween library (Tween) and Penner's easing functions (Ease): tweens move, scale,
// rotate and colour their target frame by frame and run their actions at their time, driven by a
// runner on the target's object; a tween ends when stopped or when its object is destroyed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Ease
{
    public static class Quad
    {
        public static float EaseOut(float t, float b, float c, float d) => -c * (t /= d) * (t - 2) + b;
    }

    public static class Cubic
    {
        public static float EaseInOut(float t, float b, float c, float d) =>
            (t /= d / 2) < 1 ? c / 2 * t * t * t + b : c / 2 * ((t -= 2) * t * t + 2) + b;
    }

    public static class Quart
    {
        public static float EaseIn(float t, float b, float c, float d) => c * (t /= d) * t * t * t + b;
    }

    public static class Expo
    {
        public static float EaseOut(float t, float b, float c, float d) => t == d ? b + c : c * (-Mathf.Pow(2, -10 * t / d) + 1) + b;
    }
}

namespace Tween
{
    [Flags]
    public enum Axes
    {
        X = 1,
        Y = 2,
        Z = 4,
        XY = X | Y,
        All = X | Y | Z,
    }

    public enum TimeMode
    {
        Scaled,
        Unscalable,
    }

    public enum ColorChannels
    {
        ARGB,
    }

    public class TweenTarget : MonoBehaviour
    {
        public virtual Color Color { get; set; } = Color.white;
    }

    public abstract class BaseTween
    {
        internal Component Target;

        internal abstract float Duration { get; }

        internal virtual void Begin(Component target) => Target = target;

        /// <summary>Sets the tween's state at the given time since its beginning.</summary>
        internal abstract void Seek(float time);
    }

    public abstract class IntervalTween : BaseTween
    {
        private readonly float _time;

        protected IntervalTween(float time)
        {
            _time = time;
        }

        internal override float Duration => _time;

        internal override void Seek(float time) => Apply(_time <= 0f ? 1f : time / _time);

        protected abstract void Apply(float progress);

        protected static Vector3 Mix(Vector3 from, Vector3 to, float progress, Axes axes, Vector3 current) => new Vector3(
            (axes & Axes.X) != 0 ? from.x + (to.x - from.x) * progress : current.x,
            (axes & Axes.Y) != 0 ? from.y + (to.y - from.y) * progress : current.y,
            (axes & Axes.Z) != 0 ? from.z + (to.z - from.z) * progress : current.z);
    }

    public class PositionTo : IntervalTween
    {
        private readonly Vector3 _to;
        private readonly Space _space;
        private readonly Axes _axes;
        private Vector3 _from;

        public PositionTo(Vector3 to, float time, Space space, Axes axes = Axes.All) : base(time)
        {
            _to = to;
            _space = space;
            _axes = axes;
        }

        internal override void Begin(Component target)
        {
            base.Begin(target);
            _from = _space == Space.Self ? target.transform.localPosition : target.transform.position;
        }

        protected override void Apply(float progress)
        {
            if (_space == Space.Self)
            {
                Target.transform.localPosition = Mix(_from, _to, progress, _axes, Target.transform.localPosition);
            }
            else
            {
                Target.transform.position = Mix(_from, _to, progress, _axes, Target.transform.position);
            }
        }
    }

    public class PositionBy : IntervalTween
    {
        private readonly Vector3 _by;
        private readonly Space _space;
        private float _done;

        public PositionBy(Vector3 by, float time, Space space) : base(time)
        {
            _by = by;
            _space = space;
        }

        internal override void Begin(Component target)
        {
            base.Begin(target);
            _done = 0f;
        }

        protected override void Apply(float progress)
        {
            var step = _by * (progress - _done);
            _done = progress;
            if (_space == Space.Self)
            {
                Target.transform.localPosition += step;
            }
            else
            {
                Target.transform.position += step;
            }
        }
    }

    public class ScaleTo : IntervalTween
    {
        private readonly Vector3 _to;
        private readonly Axes _axes;
        private Vector3 _from;

        public ScaleTo(Vector3 to, float time, Axes axes = Axes.All) : base(time)
        {
            _to = to;
            _axes = axes;
        }

        public ScaleTo(float to, float time, Axes axes = Axes.All) : this(Vector3.one * to, time, axes)
        {
        }

        internal override void Begin(Component target)
        {
            base.Begin(target);
            _from = target.transform.localScale;
        }

        protected override void Apply(float progress) =>
            Target.transform.localScale = Mix(_from, _to, progress, _axes, Target.transform.localScale);
    }

    /// <summary>Turns about z by the vector's z angle.</summary>
    public class RotationBy : IntervalTween
    {
        private readonly Vector3 _by;
        private float _done;

        public RotationBy(Vector3 by, float time, Space space) : base(time)
        {
            _by = by;
        }

        internal override void Begin(Component target)
        {
            base.Begin(target);
            _done = 0f;
        }

        protected override void Apply(float progress)
        {
            Target.transform.Rotate(0f, 0f, _by.z * (progress - _done));
            _done = progress;
        }
    }

    /// <summary>Colours a TweenTarget or a tk2d sprite.</summary>
    public class ColorTo : IntervalTween
    {
        private readonly Color _to;
        private Color _from;

        public ColorTo(Color to, float time, ColorChannels channels = ColorChannels.ARGB) : base(time)
        {
            _to = to;
        }

        internal override void Begin(Component target)
        {
            base.Begin(target);
            _from = (target as TweenTarget)?.Color ?? ((tk2dBaseSprite)target).color;
        }

        protected override void Apply(float progress)
        {
            var color = Color.Lerp(_from, _to, progress);
            if (Target is TweenTarget tweenTarget)
            {
                tweenTarget.Color = color;
            }
            else
            {
                ((tk2dBaseSprite)Target).color = color;
            }
        }
    }

    public class Delay : IntervalTween
    {
        public Delay(float time) : base(time)
        {
        }

        protected override void Apply(float progress)
        {
        }
    }

    /// <summary>Runs its action when reached; again on each later run only when asked to.</summary>
    public class InvokeAction : BaseTween
    {
        private readonly Action _action;
        private readonly bool _everyRun;
        private bool _fired;

        public InvokeAction(Action action, bool everyRun = false)
        {
            _action = action;
            _everyRun = everyRun;
        }

        internal override float Duration => 0f;

        internal override void Begin(Component target)
        {
            base.Begin(target);
            if (_everyRun || !_fired)
            {
                _fired = true;
                _action?.Invoke();
            }
        }

        internal override void Seek(float time)
        {
        }
    }

    /// <summary>Tweens given as a list or a collection initializer.</summary>
    public abstract class TweenGroup : BaseTween, IEnumerable<BaseTween>
    {
        protected readonly List<BaseTween> Tweens = new List<BaseTween>();

        protected TweenGroup(BaseTween[] tweens)
        {
            Tweens.AddRange(tweens);
        }

        public void Add(BaseTween tween) => Tweens.Add(tween);

        public IEnumerator<BaseTween> GetEnumerator() => Tweens.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Sequence : TweenGroup
    {
        private int _index;
        private float _offset;
        private bool _begun;

        public Sequence(params BaseTween[] tweens) : base(tweens)
        {
        }

        internal override float Duration => Tweens.Sum(t => t.Duration);

        internal override void Begin(Component target)
        {
            base.Begin(target);
            _index = 0;
            _offset = 0f;
            _begun = false;
        }

        internal override void Seek(float time)
        {
            var over = time >= Duration;
            while (_index < Tweens.Count)
            {
                var tween = Tweens[_index];
                if (!_begun)
                {
                    _begun = true;
                    tween.Begin(Target);
                }

                var local = time - _offset;
                tween.Seek(Mathf.Min(local, tween.Duration));
                if (local < tween.Duration && !over)
                {
                    return;
                }

                _offset += tween.Duration;
                _index++;
                _begun = false;
            }
        }
    }

    public class Union : TweenGroup
    {
        public Union(params BaseTween[] tweens) : base(tweens)
        {
        }

        internal override float Duration => Tweens.Max(t => t.Duration);

        internal override void Begin(Component target)
        {
            base.Begin(target);
            Tweens.ForEach(t => t.Begin(target));
        }

        internal override void Seek(float time) => Tweens.ForEach(t => t.Seek(Mathf.Min(time, t.Duration)));
    }

    public class RepeatForever : BaseTween
    {
        private readonly BaseTween _tween;
        private float _offset;

        public RepeatForever(BaseTween tween)
        {
            _tween = tween;
        }

        internal override float Duration => float.PositiveInfinity;

        internal override void Begin(Component target)
        {
            base.Begin(target);
            _offset = 0f;
            _tween.Begin(target);
        }

        internal override void Seek(float time)
        {
            while (_tween.Duration > 0f)
            {
                var local = time - _offset;
                _tween.Seek(Mathf.Min(local, _tween.Duration));
                if (local < _tween.Duration)
                {
                    return;
                }

                _offset += _tween.Duration;
                _tween.Begin(Target);
            }
        }
    }

    public abstract class EaseTween : BaseTween
    {
        private readonly BaseTween _tween;

        protected EaseTween(BaseTween tween)
        {
            _tween = tween;
        }

        internal override float Duration => _tween.Duration;

        internal override void Begin(Component target)
        {
            base.Begin(target);
            _tween.Begin(target);
        }

        internal override void Seek(float time) => _tween.Seek(Duration <= 0f ? time : Ease(time / Duration) * Duration);

        protected abstract float Ease(float progress);
    }

    public class EaseExponentialIn : EaseTween
    {
        public EaseExponentialIn(BaseTween tween) : base(tween)
        {
        }

        protected override float Ease(float p) => p <= 0f ? 0f : Mathf.Pow(2f, 10f * (p - 1f));
    }

    public class EaseExponentialOut : EaseTween
    {
        public EaseExponentialOut(BaseTween tween) : base(tween)
        {
        }

        protected override float Ease(float p) => p >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * p);
    }

    public class EaseSinIn : EaseTween
    {
        public EaseSinIn(BaseTween tween) : base(tween)
        {
        }

        protected override float Ease(float p) => 1f - Mathf.Cos(p * Mathf.PI / 2f);
    }

    public class EaseSinOut : EaseTween
    {
        public EaseSinOut(BaseTween tween) : base(tween)
        {
        }

        protected override float Ease(float p) => Mathf.Sin(p * Mathf.PI / 2f);
    }

    internal sealed class TweenRunner : MonoBehaviour
    {
        internal sealed class Running
        {
            internal BaseTween Tween;
            internal Component Owner;
            internal float Elapsed;
            internal TimeMode Mode;
            internal bool Stopped;
        }

        internal readonly List<Running> Tweens = new List<Running>();

        private void Update()
        {
            foreach (var running in Tweens.ToArray().Where(r => !r.Stopped))
            {
                running.Elapsed += running.Mode == TimeMode.Unscalable ? Time.unscaledDeltaTime : Time.deltaTime;
                running.Stopped = running.Elapsed >= running.Tween.Duration;
                running.Tween.Seek(Mathf.Min(running.Elapsed, running.Tween.Duration));
            }

            Tweens.RemoveAll(r => r.Stopped);
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Starts the tween on the component's object, from its beginning.</summary>
        public static void RunTween(this Component target, BaseTween tween, TimeMode mode = TimeMode.Scaled)
        {
            var runner = target.gameObject.GetComponent<TweenRunner>() ?? target.gameObject.AddComponent<TweenRunner>();
            target.StopTween(tween);
            var running = new TweenRunner.Running { Tween = tween, Owner = target, Mode = mode };
            runner.Tweens.Add(running);
            tween.Begin(target);
            tween.Seek(0f);
        }

        public static void StopTween(this Component target, BaseTween tween) => Stop(target, r => r.Tween == tween);

        public static void StopAllTweens(this Component target) => Stop(target, r => r.Owner == target);

        private static void Stop(Component target, Func<TweenRunner.Running, bool> which)
        {
            foreach (var running in target.gameObject.GetComponent<TweenRunner>()?.Tweens.Where(which) ?? Enumerable.Empty<TweenRunner.Running>())
            {
                running.Stopped = true;
            }
        }
    }
}
