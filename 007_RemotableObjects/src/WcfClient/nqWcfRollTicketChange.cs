using RemotableObjects.WcfService.Interface;
using TubeSystem.Objects.Orders;

namespace RemotableObjects.WcfClient
{
    /// <summary>
    /// Tells TubeScan about roll tickets the editor changed, through a roll ticket change channel.
    /// </summary>
    public class nqWcfRollTicketChange
    {
        private readonly IWcfRollTicketChangeService m_Channel;

        public nqWcfRollTicketChange(IWcfRollTicketChangeService channel)
        {
            m_Channel = channel;
        }

        /// <summary>
        /// Sends the changed ticket, written with the channel's binary types.
        /// </summary>
        public void UpdateRollTicket(RollTicket roll)
        {
            m_Channel.UpdateRollTicket(BinaryObjectStream.Write(Client.TypeIO(m_Channel), roll));
        }
    }
}
