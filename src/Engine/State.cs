/*
 * Holds three optional callbacks for one state: an update that takes a time step, and actions for
 * entering and leaving. Disposing clears all three and marks the instance, so a second call does
 * nothing.
 */
using System;

namespace Engine {
    public class State : IDisposable {
        public Action<float> Update;
        public Action BeginState;
        public Action EndState;
        private bool isDisposed;

        public State() {
            Update = null;
            BeginState = null;
            EndState = null;
        }

        public State(Action<float> updateStateAction, Action beginStateAction = null, Action endStateAction = null) {
            Update = updateStateAction;
            BeginState = beginStateAction;
            EndState = endStateAction;
        }

        ~State() {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        public void Dispose(bool disposing)
        {
            if (isDisposed) return;
            // The finalizer path changes nothing; only an explicit Dispose clears the callbacks.
            if (!disposing) return;
            Update = null;
            BeginState = null;
            EndState = null;
            isDisposed = true;
        }
    }
}
