/*
 * Defines two press link states, Online and Offline, each reporting a fixed Id and a name given at
 * construction. Next returns whatever state was linked through setNextState, which is internal to
 * the assembly. Next stays null until that call is made.
 */
using TubeContracts.StateManager;

namespace TubeSystem.StateManager.QLinkPress
{
    public class QLinkPressStateOnline : IQLinkPressState
    {
        IQLinkPressState _nextState;
        public QLinkPressStateOnline(string name) 
        {
            this.Name = name;
        }

        /// <summary>
        /// Stores the state that Next returns; the given IQLinkPressState is kept exactly as
        /// passed.
        /// </summary>
        internal void setNextState(IQLinkPressState nextState) 
        {
            this._nextState = nextState;
        }
        #region IQLinkPressState Members

        public string Name
        {
            get;
            private set;
        }

        public QLinkPressStateId Id
        {
            get { return QLinkPressStateId.Online; }
        }

        public IQLinkPressState Next
        {
            get { return this._nextState; }
        }

        /// <summary>
        /// Both states report CanChange as true, so neither blocks a transition on that check.
        /// </summary>
        public bool CanChange
        {
            get { return true; }
        }

        #endregion
    }

    public class QLinkPressStateOffline : IQLinkPressState
    {
        IQLinkPressState _nextState;
        public QLinkPressStateOffline(string name)
        {
            this.Name = name;
        }

        internal void setNextState(IQLinkPressState nextState)
        {
            this._nextState = nextState;
        }

        public QLinkPressStateId Id
        {
            get { return QLinkPressStateId.Offline; }
        }

        #region IQLinkPressState Members

        public string Name
        {
            get;
            private set;
        }      

        public IQLinkPressState Next
        {
            get { return this._nextState; }
        }

        public bool CanChange
        {
            get { return true; }
        }

        #endregion
    }
}
