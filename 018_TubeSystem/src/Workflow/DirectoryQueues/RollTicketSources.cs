using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using NLog;
using TubeContracts.Configuration;
using TubeContracts.Enums;
using TubeSystem.Objects.Orders;

namespace TubeSystem.Workflow.DirectoryQueues
{
    /// <summary>
    /// The roll ticket sources of the registry's roll ticket source service that one QLink program
    /// works with, each with its queues. With EventsEnabled the list follows sources added to and
    /// removed from the service, on the thread that created it when that has a synchronization
    /// context (the UI thread).
    /// </summary>
    public abstract class RollTicketSources
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        private readonly SourceKind[] m_Kinds;
        private readonly IRollTicketSourceInfoService m_Service;
        private readonly SynchronizationContext m_Context;
        private bool m_EventsEnabled;

        /// <summary>
        /// Takes the service's sources of the given kinds.
        /// </summary>
        protected RollTicketSources(params SourceKind[] kinds)
        {
            m_Kinds = kinds;
            m_Context = SynchronizationContext.Current;
            m_Service = ServiceExtensions.Services[ServiceType.RollTicketSourceInfo] as IRollTicketSourceInfoService;
            if (m_Service == null)
            {
                log.Warn("No roll ticket source service; no roll ticket sources");
                return;
            }

            foreach (IRollTicketSourceInfo info in m_Service.GetAllSourceInfos())
                Add(info);
        }

        public ObservableCollection<RollTicketSource> Sources { get; } = new ObservableCollection<RollTicketSource>();

        /// <summary>
        /// True: sources added to or removed from the service are added to or removed from
        /// Sources.
        /// </summary>
        public bool EventsEnabled
        {
            get { return m_EventsEnabled; }
            set
            {
                if (value == m_EventsEnabled || m_Service == null)
                    return;
                m_EventsEnabled = value;
                if (value)
                {
                    m_Service.Added += Service_Added;
                    m_Service.Removed += Service_Removed;
                }
                else
                {
                    m_Service.Added -= Service_Added;
                    m_Service.Removed -= Service_Removed;
                }
            }
        }

        /// <summary>
        /// The first roll with the roll ID (ignoring case), made on the named inspection machine
        /// when a name is given, in the queues a roll is loaded from in the mode: Sealed and
        /// Finished for the rewinder, every queue otherwise. Null when there is none.
        /// </summary>
        public RollTicket GetRollTicket(string rollID, string inspectionMachineName, QLinkOperationMode mode)
        {
            if (string.IsNullOrEmpty(rollID))
                return null;

            return Sources.SelectMany(s => LoadableQueues(s, mode))
                          .SelectMany(q => q)
                          .FirstOrDefault(r => string.Equals(r.RollID, rollID, StringComparison.OrdinalIgnoreCase) &&
                                               (string.IsNullOrEmpty(inspectionMachineName) || string.Equals(r.InspectionMachineName, inspectionMachineName, StringComparison.OrdinalIgnoreCase)));
        }

        private static IEnumerable<QLinkWatchingDirectoryQueue> LoadableQueues(RollTicketSource source, QLinkOperationMode mode)
        {
            if (source.Queue is QLinkWatchingDirectoryQueue single)
                return new[] { single };

            var queues = (WatchingRollTicketQueues)source.Queue;
            if (mode == QLinkOperationMode.Rewinder)
                return new[] { queues.GetQueue(RollState.Sealed), queues.GetQueue(RollState.Finished) }.Where(q => q != null);
            return queues.Queues;
        }

        private void Add(IRollTicketSourceInfo info)
        {
            if (!m_Kinds.Contains(info.SourceKind) || Sources.Any(s => s.Info == info))
                return;
            try
            {
                Sources.Add(new RollTicketSource(info));
            }
            catch (Exception ex)
            {
                log.Error(ex, "Roll ticket source {0} cannot be watched", info);
            }
        }

        private void Remove(IRollTicketSourceInfo info)
        {
            RollTicketSource source = Sources.FirstOrDefault(s => s.Info == info);
            if (source == null)
                return;
            Sources.Remove(source);
            source.StopWatching();
        }

        private void Service_Added(IRollTicketSourceInfo info)
        {
            OnContext(() => Add(info));
        }

        private void Service_Removed(IRollTicketSourceInfo info)
        {
            OnContext(() => Remove(info));
        }

        private void OnContext(Action action)
        {
            if (m_Context == null)
                action();
            else
                m_Context.Post(_ => action(), null);
        }
    }
}
