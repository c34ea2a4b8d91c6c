/*
 * Production state that always allows a change; its successor is set once by ProductionStates,
 * which links it to InProduction.
 */
namespace TubeSystem.StateManager.Production
{
    public class ProductionStateMakeReady : IProductionState
    {
        private IProductionState _nextState;

        public ProductionStateMakeReady(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public ProductionStateId Id => ProductionStateId.MakeReady;

        public IProductionState Next => _nextState;

        public bool CanChange => true;

        internal void setNextState(IProductionState nextState)
        {
            _nextState = nextState;
        }
    }
}
