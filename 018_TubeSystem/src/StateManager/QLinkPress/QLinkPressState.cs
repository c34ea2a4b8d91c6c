/*
 * Wraps the generic state manager for the press link and re-raises its StateChanged with this
 * concrete manager as the argument.
 */
using System;
using TubeContracts.StateManager;

namespace TubeSystem.StateManager.QLinkPress
{
    public class QLinkPressState : StateManager<QLinkPressState , IQLinkPressState>
    {
        public event Action<QLinkPressState> StateChanged;

        public QLinkPressState()
        {
            base.StateChanged += _ => StateChanged?.Invoke(this);
        }
    }

    
}
