/*
 * Holds job details for binding: operator, product name, roll number, machine serial number and
 * whether production is running. Each setter raises PropertyChanged with its property name only
 * when the value actually changes. The production flag can only be set through SetProductionState.
 */
using TubeContracts.Pattern;

namespace TubeSystem.Workflow
{   
    public class JobInfo :NotifyPropertyChanged
    {  
        #region PROPERTIES
        private string _operator = string.Empty;
        public string Operator
        {
            get { return _operator; }
            set
            {
                // Strings compare by value, so assigning the same text again raises no event;
                // assigning null counts as a change from the initial empty string.
                if (value != _operator)
                {
                    _operator = value;
                    this.OnPropertyChanged("Operator");
                }
            }
        }

        private string productName = string.Empty;
        public string ProductName
        {
            get { return productName; }
            set
            {
                if (value != productName)
                {
                    productName = value;
                    this.OnPropertyChanged("ProductName");
                }
            }
        }

        private int rollNumer = 0;
        public int RollNumber
        {
            get { return rollNumer; }
            set
            {
                // Same change-only rule: setting RollNumber to its current value, such as 0 at
                // start, raises nothing.
                if (value != rollNumer)
                {
                    rollNumer = value;
                    this.OnPropertyChanged("RollNumber");
                }
            }
        }

        private string machineSerialNumber = string.Empty;
        public string MachineSerialNumber
        {
            get { return machineSerialNumber; }
            set
            {
                if (value != machineSerialNumber)
                {
                    machineSerialNumber = value;
                    this.OnPropertyChanged("MachineSerialNumber");
                }
            }
        }
        
        #endregion
        /// <summary>
        /// Collapses the production state id to a flag: only InProduction gives true, and every
        /// other id gives false.
        /// </summary>
        public void SetProductionState(StateManager.Production.ProductionStateId id)
        {
            IsTubeScanInProduction = (id == StateManager.Production.ProductionStateId.InProduction);
        }

        /// <summary>
        /// Is set only if the TubeScanApp changes the production state
        /// </summary>
        private bool isTubeScanInProduction = false;
        public bool IsTubeScanInProduction
        {
            get { return this.isTubeScanInProduction; }
            private set
            {
                if (this.isTubeScanInProduction != value)
                {
                    this.isTubeScanInProduction = value;
                    this.OnPropertyChanged("IsTubeScanInProduction");
                }
            }

        }
    }
}
