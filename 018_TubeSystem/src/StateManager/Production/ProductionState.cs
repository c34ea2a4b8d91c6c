/*
 * Production state machine that resets to NoWorkflow and reports whether the current state is
 * InProduction.
 */
namespace TubeSystem.StateManager.Production
{
    public class ProductionState : StateManager<ProductionState, IProductionState>
    {
        public void Reset()
        {
            Reset(ProductionStates.NoWorkflow);
        }

        public bool IsInProduction => Current == ProductionStates.InProduction;
    }
}
