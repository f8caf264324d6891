using System;
using System.Collections.Generic;
using System.Linq;

namespace Engine {
    /// <summary>
    /// States are keyed by lower-cased name, so every lookup ignores case.
    /// </summary>
    class StateManager : IDisposable {
        private readonly Dictionary<string, State> _states;
        private bool isDisposed;

        public StateManager() {
            _states = new Dictionary<string, State>();
        }

        /// <summary>
        /// Returns a list of Dictionary keys containing all states
        /// </summary>
        public List<string> GetStatesList() {
            return _states.Keys.ToList();
        }

        /// <summary>
        /// goes to a specific state, king of like a State Pattern command object.
        /// </summary>
        public State GoToState(string stateName) {
            // A null name throws here. Lower-casing follows the current culture.
            string toLowerStateName = stateName.ToLower();
            if (_states.Any(st => st.Key == toLowerStateName)) {
                return _states[toLowerStateName];
            }
            DE.Log("The state " + toLowerStateName + " doesn't exist", 2f);
            // An unknown name is logged and returns null, so callers must check the result.
            return null;
        }

        /// <summary>
        /// Adds a new state
        /// TIP: If you use a current method as a param it will not work due to static typing.  
        /// Instead use a lambda expression to get it to consume as a void ( ) => function();
        /// </summary>
        /// <param name="name"> The lookup name </param>
        /// <param name="state"> The state your adding</param>
        public void AddState(string name, State state) {
            string toLowerStateName = name.ToLower();
            // A duplicate name, ignoring case, is logged and the first state is kept.
            if (_states.All(st => st.Key != toLowerStateName)) {
                _states.Add(toLowerStateName, state);
            }
            else
                DE.Log("The state " + toLowerStateName + " already exists.", 2f);   
        }

        /// <summary>
        /// For instances when you need to remove a state.
        /// </summary>
        public void RemoveState(string name) {
            string toLowerStateName = name.ToLower();
            if (_states.Any(st => st.Key == toLowerStateName)) {
                _states.Remove(toLowerStateName);
            }
            else
                DE.Log("Cannot remove The state " + name + " because it doesn't exist.", 2f);
        }

        public string GetStateName(State state) {
            // Reverse lookup by reference. It returns null if the state is not registered, and the
            // first matching key if it is registered twice.
            return _states.Keys.FirstOrDefault(str => _states[str] == state);
        }

        public static IEnumerable <string> ActiveStateNames
        {
            get { 
                // A new list is built on every read, so callers may change it freely.
                return new List<string>() { "active", "phaseone", "phasetwo", "phasethree" }; 
            }
        }

        ~StateManager() {
            Dispose(false);
        }

        private void Dispose(bool disposing)
        {
            if (isDisposed) return;
            if (!disposing) return;
            // The manager owns its states: disposing it disposes every registered State. Disposing
            // the values does not change the dictionary during enumeration.
            foreach (var key in _states.Keys) {
                _states[key].Dispose();
            }
            _states.Clear();
            isDisposed = true;
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
