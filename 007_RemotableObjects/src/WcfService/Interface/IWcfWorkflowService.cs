using System.IO;
using System.ServiceModel;

namespace RemotableObjects.WcfService.Interface
{
    /// <summary>
    /// What the editor's workflow means for TubeScan's counters.
    /// </summary>
    [ServiceContract]
    public interface IWcfWorkflowService
    {
        /// <summary>
        /// The editor's web net counters as a binary object stream (header, WebNetCountersSupport
        /// record).
        /// </summary>
        [OperationContract]
        void UpdateNetCounters(Stream data);
    }
}
