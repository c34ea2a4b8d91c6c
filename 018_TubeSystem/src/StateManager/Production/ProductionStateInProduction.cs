/*
 * Production state that always allows a change; its successor is set once by ProductionStates,
 * which links it back to MakeReady.
 */
namespace TubeSystem.StateManager.Production
{
    public class ProductionStateInProduction : IProductionState
    {
        private IProductionState _nextState;

        public ProductionStateInProduction(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public ProductionStateId Id => ProductionStateId.InProduction;

        public IProductionState Next => _nextState;

        public bool CanChange => true;

        internal void setNextState(IProductionState nextState)
        {
            _nextState = nextState;
        }
    }
}
