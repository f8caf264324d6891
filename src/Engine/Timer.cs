using System;

namespace Engine
{
    /// <summary>
    /// Calls its callback every duration while it runs. One made with new starts stopped.
    /// </summary>
    public class Timer
    {
        private readonly float _duration;
        internal Action Callback;
        internal bool Loop = true;
        internal bool IsCleared;
        private float _elapsed;

        public bool IsRunning { get; private set; }

        public Timer(float duration)
        {
            _duration = duration;
        }

        public Timer OnComplete(Action callback)
        {
            Callback = callback;
            return this;
        }

        public void Start()
        {
            IsRunning = true;
        }

        /// <summary>
        /// Keeps the time counted so far; Start goes on from it.
        /// </summary>
        public void Stop()
        {
            IsRunning = false;
        }

        public void Restart()
        {
            _elapsed = 0;
            IsRunning = true;
        }

        /// <summary>
        /// True when the duration has run out this time.
        /// </summary>
        internal bool Advance(float deltaTime)
        {
            if (!IsRunning) return false;
            _elapsed += deltaTime;
            if (_elapsed < _duration) return false;
            _elapsed -= _duration;
            return true;
        }
    }
}
