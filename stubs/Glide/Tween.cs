// Stand-in for the Glide tweening library, which no package registry serves: only the members
// that the game calls, written from its callers.
using System;
using System.Collections.Generic;

namespace Glide
{
    /// <summary>
    /// Waits Delay seconds, then moves its values over Duration seconds.
    /// </summary>
    public class Tween
    {
        private readonly List<GlideInfo> _vars = new List<GlideInfo>();
        private readonly List<float> _start = new List<float>();
        private readonly List<float> _end = new List<float>();
        private Func<float, float> _ease;
        private Action _onComplete;
        private int _repeatCount;
        private float _time;

        internal Tweener Parent;

        public object Target { get; protected internal set; }
        public float Duration { get; protected internal set; }
        public float Delay { get; protected internal set; }

        public float TimeRemaining
        {
            get { return Parent == null ? 0 : Math.Max(0, Delay + Duration - _time); }
        }

        internal void AddVar(GlideInfo info, object to)
        {
            _vars.Add(info);
            _start.Add(Convert.ToSingle(info.Value));
            _end.Add(Convert.ToSingle(to));
        }

        /// <summary>
        /// Makes these the start values and puts them on the target at once.
        /// </summary>
        public Tween From(object values)
        {
            foreach (var member in values.GetType().GetProperties())
            {
                int i = _vars.FindIndex(v => v.PropertyName == member.Name);
                _start[i] = Convert.ToSingle(member.GetValue(values));
                _vars[i].Value = _start[i];
            }
            return this;
        }

        public Tween Ease(Func<float, float> ease)
        {
            _ease = ease;
            return this;
        }

        public Tween OnComplete(Action callback)
        {
            _onComplete = callback;
            return this;
        }

        /// <summary>
        /// Starts again each time it finishes, times more times, or for ever with -1.
        /// </summary>
        public Tween Repeat(int times = -1)
        {
            _repeatCount = times;
            return this;
        }

        public virtual Tween Reverse()
        {
            for (int i = 0; i < _vars.Count; i++)
            {
                float temp = _start[i];
                _start[i] = _end[i];
                _end[i] = temp;
            }
            return this;
        }

        public void CancelAndComplete()
        {
            if (Parent == null) return;
            Interpolate(1);
            Finish();
        }

        protected virtual void Interpolate(float t)
        {
            for (int i = 0; i < _vars.Count; i++)
            {
                _vars[i].Value = _start[i] + (_end[i] - _start[i]) * t;
            }
        }

        /// <summary>
        /// Returns true once the last run has ended.
        /// </summary>
        internal bool Advance(float seconds)
        {
            _time += seconds;
            if (_time < Delay) return false;

            float progress = Duration > 0 ? Math.Min(1, (_time - Delay) / Duration) : 1;
            Interpolate(_ease == null ? progress : _ease(progress));
            if (progress < 1) return false;
            if (_repeatCount == 0) return true;

            if (_repeatCount > 0) _repeatCount--;
            _time = Delay;
            return false;
        }

        internal void Finish()
        {
            Parent.Remove(this);
            Parent = null;
            if (_onComplete != null) _onComplete();
        }
    }
}
