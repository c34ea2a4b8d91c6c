using System.IO;
using System.ServiceModel;

namespace RemotableObjects.WcfService.Interface
{
    /// <summary>
    /// Roll tickets the editor changed (for instance sealed or deleted in its roll management).
    /// </summary>
    [ServiceContract]
    public interface IWcfRollTicketChangeService
    {
        /// <summary>
        /// The changed ticket as a binary object stream (header, RollTicket record).
        /// </summary>
        [OperationContract]
        void UpdateRollTicket(Stream data);
    }
}
