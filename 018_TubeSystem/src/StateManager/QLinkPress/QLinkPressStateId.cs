/*
 * Press link states expose an Id from QLinkPressStateId, in which Undefined is the zero value.
 */
using TubeContracts.StateManager;

namespace TubeSystem.StateManager.QLinkPress
{
    public interface IQLinkPressState : IState<IQLinkPressState>
    {
        QLinkPressStateId Id { get; }
    }

    public enum QLinkPressStateId
    {
        Undefined = 0,
        Online = 1,
        Offline = 2
    }
}
