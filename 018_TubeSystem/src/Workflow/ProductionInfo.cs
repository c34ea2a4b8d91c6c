using TubeSystem.StateManager.Production;

namespace TubeSystem.Workflow
{
    /// <summary>
    /// The job information of the inspection machine as the QLink programs read it: the job
    /// (operator, article, roll number, machine) and the roll in production with its state.
    /// </summary>
    public class ProductionInfo : JobInfo
    {
        private ProductionStateId m_ProductionState;
        private string m_UniqueRollID = string.Empty;
        private string m_RollID = string.Empty;

        /// <summary>
        /// The article of the job; it is the job's product name.
        /// </summary>
        public string ArticleID
        {
            get { return ProductName; }
            set { ProductName = value ?? string.Empty; }
        }

        /// <summary>
        /// Production state of the machine; it also sets IsTubeScanInProduction.
        /// </summary>
        public ProductionStateId ProductionState
        {
            get { return m_ProductionState; }
            set
            {
                if (value != m_ProductionState)
                {
                    m_ProductionState = value;
                    OnPropertyChanged("ProductionState");
                }
                SetProductionState(value);
            }
        }

        /// <summary>
        /// Unique ID of the roll in production.
        /// </summary>
        public string UniqueRollID
        {
            get { return m_UniqueRollID; }
            set
            {
                value = value ?? string.Empty;
                if (value != m_UniqueRollID)
                {
                    m_UniqueRollID = value;
                    OnPropertyChanged("UniqueRollID");
                }
            }
        }

        /// <summary>
        /// Roll ID of the roll in production.
        /// </summary>
        public string RollID
        {
            get { return m_RollID; }
            set
            {
                value = value ?? string.Empty;
                if (value != m_RollID)
                {
                    m_RollID = value;
                    OnPropertyChanged("RollID");
                }
            }
        }
    }
}
