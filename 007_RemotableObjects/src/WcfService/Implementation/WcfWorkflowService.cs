using System;
using System.IO;
using System.ServiceModel;
using NLog;
using RemotableObjects.WcfService.Interface;
using TubeStorage.Binary;
using TubeSystem.Objects;
using TubeSystem.Objects.Orders;

namespace RemotableObjects.WcfService.Implementation
{
    /// <summary>
    /// Takes the editor's net counters and roll ticket changes; the program hosts it in its
    /// workflow service host with an endpoint for each contract.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class WcfWorkflowService : IWcfWorkflowService, IWcfRollTicketChangeService
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        private static readonly BinaryTypeIO typeIO = new BinaryTypeIO(nqRegisterKnownBinaryTubeScanTypes.Instance);

        private readonly Func<RollTicket> m_CurrentRollTicket;

        /// <summary>
        /// <paramref name="currentRollTicket"/> gives the ticket of the roll the program records.
        /// </summary>
        public WcfWorkflowService(Func<RollTicket> currentRollTicket)
        {
            m_CurrentRollTicket = currentRollTicket ?? throw new ArgumentNullException(nameof(currentRollTicket));
        }

        /// <summary>
        /// Reads the net counters the editor sent (TubeScanMain.WorkflowServer_UpdateNetCountersEvt).
        /// </summary>
        public event Action<Stream> UpdateNetCountersEvt;

        public void UpdateNetCounters(Stream data)
        {
            Action<Stream> handler = UpdateNetCountersEvt;
            if (handler == null)
            {
                throw new FaultException("TubeScan takes no net counters.");
            }
            handler(data);
        }

        /// <summary>
        /// The program's ticket of the same roll takes over the state the editor gave it and
        /// announces the change (RollTicket.RollTicketChanged); a ticket of another roll is
        /// announced as sent.
        /// </summary>
        public void UpdateRollTicket(Stream data)
        {
            RollTicket changed;
            using (var reader = new BinaryReader(data))
            {
                typeIO.ReadStart(reader);
                changed = typeIO.ReadObject(reader, new RollTicket());
            }

            RollTicket current = m_CurrentRollTicket();
            if (current != null && current.IsSameRollAs(changed))
            {
                logger.Info("Roll {0} changed by the editor: state {1} -> {2}", current, current.State, changed.State);
                if (current.State != changed.State)
                {
                    // Announces the change itself.
                    current.ChangeState(changed.State);
                }
                else
                {
                    current.FireChangeNotification();
                }
            }
            else
            {
                logger.Info("Roll {0} changed by the editor: state {1}", changed, changed.State);
                changed.FireChangeNotification();
            }
        }
    }
}
