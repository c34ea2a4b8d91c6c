/*
 * Creates one shared instance of each production state and links them: NoWorkflow leads to
 * MakeReady, MakeReady to InProduction, and InProduction back to MakeReady. A transition alone
 * therefore never returns to NoWorkflow, and only a reset does.
 */
namespace TubeSystem.StateManager.Production
{
    public static class ProductionStates
    {
        private static ProductionStateMakeReady _makeReady;
        private static ProductionStateInProduction _inProduction;
        private static ProductionStateNoWorkflow _noWorkflow;

        /// <summary>
        /// The static constructor runs before any property is first read, so every Next link is
        /// already set when it is used.
        /// </summary>
        static ProductionStates()
        {
            _makeReady       = new ProductionStateMakeReady("MakeReady");
            _inProduction    = new ProductionStateInProduction("InProduction");
            _noWorkflow      = new ProductionStateNoWorkflow("NoWorkflow");

            _noWorkflow.setNextState(_makeReady);
            _makeReady.setNextState(_inProduction);
            _inProduction.setNextState(_makeReady);
        }

        public static ProductionStateNoWorkflow NoWorkflow => _noWorkflow;
        public static ProductionStateMakeReady MakeReady => _makeReady;
        public static ProductionStateInProduction InProduction => _inProduction;
    }
}
