using static TubeSystem.StateManager.Production.ProductionStateId;


namespace TubeSystem.StateManager.Production
{
    /// <summary>
    /// Starting production state that always allows a change, with MakeReady as its successor; its
    /// setter is protected internal, so derived types outside the assembly can also call it.
    /// </summary>
    public class ProductionStateNoWorkflow : IProductionState
    {
        private IProductionState _nextState;

        public ProductionStateNoWorkflow(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public ProductionStateId Id => ProductionStateId.NoWorkflow;

        public IProductionState Next => _nextState;

        public bool CanChange => true;

        protected internal void setNextState(IProductionState nextState)
        {
            _nextState = nextState;
        }
    }
}
