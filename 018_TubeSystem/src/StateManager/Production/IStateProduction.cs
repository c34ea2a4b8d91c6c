/*
 * Defines the production state identifiers and a state contract that adds a display name and an
 * identifier to the generic state interface.
 */
using TubeContracts.StateManager;

namespace TubeSystem.StateManager.Production
{
    public enum ProductionStateId
    {
        NoWorkflow = 0,
        MakeReady,
        InProduction
    }

    public interface IProductionState : IState<IProductionState>
    {

        string Name { get; }
        ProductionStateId Id { get; }
    }
}
