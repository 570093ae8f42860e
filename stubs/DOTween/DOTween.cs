// Replacement for the DOTween tween library (DG.Tweening), written from what the game calls:
// tweens that change their target over game time, stepped each frame by a hidden updater object.
// A tween takes its start value on its first step and stops, without OnComplete, once its target
// is destroyed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    /// <summary>
    /// DOTween has many more eases; this stub knows only these two.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad
    }

    /// <summary>
    /// DOTween also has LoopType.Incremental, which this stub lacks.
    /// </summary>
    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum LogBehaviour
    {
        ErrorsOnly
    }

    public abstract class Tween
    {
        internal int loops = 1;
        internal LoopType loopType;
        internal bool relative;
        internal Ease ease = Ease.OutQuad;
        internal Action onComplete;
        internal bool started;
        internal float lastTime;
        private float _elapsed;

        internal abstract float LoopDuration { get; }
        internal abstract bool TargetGone { get; }

        /// <summary>Shows the tween at a time within one loop; started is still false the first time.</summary>
        internal abstract void Render(float loopTime);

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : LoopDuration * loops;

        /// <summary>Shows the tween at a time from its start; odd Yoyo loops play backwards.</summary>
        internal void Goto(float time)
        {
            lastTime = time;
            var duration = LoopDuration;
            var loop = time >= FullDuration || duration <= 0 ? Math.Max(loops, 1) - 1 : (int) (time / duration);
            var loopTime = Math.Min(time - loop * duration, duration);
            Render(loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - loopTime : loopTime);
            started = true;
        }

        /// <summary>Advances the tween; true once it has finished or lost its target.</summary>
        internal bool Step(float deltaTime)
        {
            if (TargetGone) return true;
            _elapsed += deltaTime;
            var done = _elapsed >= FullDuration;
            Goto(done ? FullDuration : _elapsed);
            if (done) onComplete?.Invoke();
            return done;
        }
    }

    /// <summary>Moves a Vector3 value from its start to an end; one-axis tweens use x only.</summary>
    public class Tweener : Tween
    {
        private readonly Object _target;
        private readonly Func<Vector3> _getter;
        private readonly Action<Vector3> _setter;
        private readonly float _duration;
        private Vector3 _start, _end;

        internal Tweener(Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration)
        {
            _target = target;
            _getter = getter;
            _setter = setter;
            _end = end;
            _duration = duration;
        }

        internal override float LoopDuration => _duration;
        internal override bool TargetGone => !(_target is null) && !_target;

        internal override void Render(float loopTime)
        {
            if (!started)
            {
                _start = _getter();
                if (relative) _end += _start;
            }
            var p = _duration <= 0 ? 1 : loopTime / _duration;
            if (ease == Ease.OutQuad) p = p * (2 - p);
            _setter(_start + (_end - _start) * p);
        }
    }

    public class Sequence : Tween
    {
        private readonly List<(float at, Tween tween)> _items = new List<(float, Tween)>();
        private float _lastAt;

        internal override float LoopDuration => _items.Count == 0 ? 0 : _items.Max(i => i.at + i.tween.FullDuration);
        internal override bool TargetGone => _items.Any(i => i.tween.TargetGone);

        public Sequence Append(Tween tween) => Insert(LoopDuration, tween);

        public Sequence Join(Tween tween) => Insert(_lastAt, tween);

        public Sequence Insert(float atPosition, Tween tween)
        {
            DOTween.Active.Remove(tween);
            _items.Add((atPosition, tween));
            _lastAt = atPosition;
            return this;
        }

        /// <summary>
        /// Takes no includeLoops argument here and always counts every loop, as DOTween's Duration
        /// does by default.
        /// </summary>
        public float Duration() => FullDuration;

        /// <summary>A nested tween is shown from the moment the sequence first reaches it, and only
        /// while its own time changes, so a finished one does not overwrite a later one.</summary>
        internal override void Render(float loopTime)
        {
            foreach (var (at, tween) in _items)
            {
                var local = Math.Clamp(loopTime - at, 0, tween.FullDuration);
                if (!tween.started && loopTime < at || tween.started && local == tween.lastTime) continue;
                tween.Goto(local);
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> Active = new List<Tween>();
        private static TweenUpdater _updater;

        /// <summary>Sets up the updater; the replacement never recycles or logs, and a tween whose
        /// target is gone always stops quietly.</summary>
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
        {
            if (_updater) return;
            Active.Clear();
            _updater = new GameObject("[DOTween]").AddComponent<TweenUpdater>();
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            Init(false, true, LogBehaviour.ErrorsOnly);
            Active.Add(tween);
            return tween;
        }

        public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) =>
            Add(new Tweener(null, getter, setter, endValue, duration));

        public static Sequence Sequence() => Add(new Sequence());

        internal class TweenUpdater : MonoBehaviour
        {
            private void Update()
            {
                foreach (var tween in Active.ToArray())
                {
                    if (Active.Contains(tween) && tween.Step(Time.deltaTime)) Active.Remove(tween);
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetRelative<T>(this T tween) where T : Tween
        {
            tween.relative = true;
            return tween;
        }

        /// <summary>-1 loops for ever.</summary>
        public static T SetLoops<T>(this T tween, int loops, LoopType loopType) where T : Tween
        {
            tween.loops = loops;
            tween.loopType = loopType;
            return tween;
        }

        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T OnComplete<T>(this T tween, Action action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        private static Tweener Vector(Transform target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration) =>
            DOTween.Add(new Tweener(target, getter, setter, end, duration));

        private static Tweener Axis(Transform target, Func<float> getter, Action<float> setter, float end, float duration) =>
            Vector(target, () => new Vector3(getter(), 0, 0), v => setter(v.x), new Vector3(end, 0, 0), duration);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            Vector(target, () => target.position, v => target.position = v, endValue, duration);

        public static Tweener DOMoveX(this Transform target, float endValue, float duration) =>
            Axis(target, () => target.position.x, x => target.position = new Vector3(x, target.position.y, target.position.z), endValue, duration);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            Axis(target, () => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue, duration);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) =>
            Axis(target, () => target.localPosition.x, x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z), endValue, duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            Axis(target, () => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue, duration);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) =>
            Vector(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration) =>
            Axis(target, () => target.localScale.y, y => target.localScale = new Vector3(target.localScale.x, y, target.localScale.z), endValue, duration);
    }
}
