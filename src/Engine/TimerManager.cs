using System;
using System.Collections.Generic;

namespace Engine
{
    /// <summary>
    /// Runs every timer of the game on DE.DeltaTime. Callbacks may set and clear timers.
    /// </summary>
    public class TimerManager
    {
        private readonly List<Timer> _timers = new List<Timer>();

        public void AddTimer(Timer timer)
        {
            timer.IsCleared = false;
            _timers.Add(timer);
        }

        public void AddTimer(params Timer[] timers)
        {
            foreach (Timer timer in timers)
                AddTimer(timer);
        }

        /// <summary>
        /// Starts at once; fires once, or with loop every duration.
        /// </summary>
        public void SetTimer(float seconds, Action callback, bool loop = false)
        {
            var timer = new Timer(seconds).OnComplete(callback);
            timer.Loop = loop;
            timer.Start();
            AddTimer(timer);
        }

        /// <summary>
        /// Drops every timer whose callback is this delegate.
        /// </summary>
        public void ClearTimer(Action callback)
        {
            foreach (Timer timer in _timers.FindAll(t => t.Callback == callback))
                Remove(timer);
        }

        public void Update()
        {
            foreach (Timer timer in _timers.ToArray())
            {
                if (timer.IsCleared || !timer.Advance(DE.DeltaTime)) continue;

                if (!timer.Loop) Remove(timer);
                if (timer.Callback != null) timer.Callback();
            }
        }

        private void Remove(Timer timer)
        {
            timer.IsCleared = true;
            _timers.Remove(timer);
        }
    }
}
