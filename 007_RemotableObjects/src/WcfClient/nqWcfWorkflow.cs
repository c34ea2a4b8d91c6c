using RemotableObjects.WcfService.Interface;
using TubeSystem.Workflow.NetCounters;

namespace RemotableObjects.WcfClient
{
    /// <summary>
    /// Sends what the editor's workflow means for TubeScan through a workflow channel.
    /// </summary>
    public class nqWcfWorkflow
    {
        private readonly IWcfWorkflowService m_Channel;

        public nqWcfWorkflow(IWcfWorkflowService channel)
        {
            m_Channel = channel;
        }

        /// <summary>
        /// Sends the web net counters, written with the channel's binary types.
        /// </summary>
        public void UpdateNetCounters(WebNetCountersSupport netCounters)
        {
            m_Channel.UpdateNetCounters(BinaryObjectStream.Write(Client.TypeIO(m_Channel), netCounters));
        }
    }
}
