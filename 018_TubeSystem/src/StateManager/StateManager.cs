/*
 * Generic state machine that holds one current state, moves it along each state's Next link, and
 * raises StateChanged on every actual change. Instance creates a single T lazily on first access,
 * without locking.
 */
using System;
using TubeContracts.StateManager;

namespace TubeSystem.StateManager
{
    public class StateManager<T, U>  where T : class, new()
                                     where U : class, IState<U>
    {

        private static T instance;

        public static T Instance => instance ?? (instance = new T());

        public event Action<U> StateChanged = _ => { };

        /// <summary>
        /// The current state starts as null, so Reset must have run before this is called.
        /// </summary>
        public bool ChangeState()
        {
            var changed = current.CanChange;
            if (changed)
            {
                current = current.Next;
                StateChanged(current);
            }
            return changed;
        }

        /// <summary>
        /// Setting the state that is already current raises no event.
        /// </summary>
        protected void Reset(U state)
        {
            if (current != state)
            {
                current = state;
                StateChanged(current);
            }
        }

        public U Current => current;
        public U Next => current.Next;

        private U current;
    }
}
