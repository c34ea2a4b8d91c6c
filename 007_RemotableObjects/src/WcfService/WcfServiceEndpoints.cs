using System;
using RemotableObjects.WcfService.Interface;
using RemoteCore.WCF.ClientServer;

namespace RemotableObjects.WcfService
{
    /// <summary>
    /// Where each service of the editor link listens; the clients connect there and the program
    /// opens its service hosts there.
    /// </summary>
    public static class WcfServiceEndpoints
    {
        /// <summary>
        /// The contracts in the order of their TCP port offsets.
        /// </summary>
        private static readonly Type[] s_Contracts =
        {
            typeof(IWcfDataService),
            typeof(IWcfFileService),
            typeof(IWcfConfigService),
            typeof(IWcfJobService),
            typeof(IWcfWorkflowService),
            typeof(IWcfRollTicketChangeService),
        };

        /// <summary>
        /// Address of the service of <paramref name="contract"/>, named after the contract without
        /// its leading I (for example net.pipe://localhost/TubeScan/WcfDataService).
        /// </summary>
        public static Uri Address(Type contract, bool useTcp)
        {
            int offset = Array.IndexOf(s_Contracts, contract);
            if (offset < 0)
            {
                throw new ArgumentException($"{contract} is no service of the editor link.", nameof(contract));
            }
            return WcfBindings.CreateAddress(useTcp, offset, contract.Name.Substring(1));
        }
    }
}
