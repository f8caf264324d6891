/*
 * Holds one console line and adds up elapsed time; once that reaches its lifetime, it passes
 * itself to the owner's removal callback.
 */
using System;

namespace Utils
{
    public class DebugMessage
    {
        public string Message { get; set; }

        private float _timeToLive;
        private double _lifeTimer;

        private readonly Action<DebugMessage> _removeMessage;

        public DebugMessage(Action<DebugMessage> onRemoved, string msg, float ttl)
        {
            Message = msg;
            _timeToLive = ttl;
            _removeMessage = onRemoved;
        }

        public void Update(float deltaTime)
        {
            _lifeTimer += deltaTime;

            // With ttl 2 and steps of 0.5, the fourth Update reaches 2.0 and fires the callback.
            if (_lifeTimer >= _timeToLive)
            {
                _removeMessage(this);
            }
        }
    }
}
