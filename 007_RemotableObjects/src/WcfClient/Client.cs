/*
 * Builds typed WCF client proxies to local services. Each public Make…Channel method passes only
 * its service interface to MakeChannel. MakeChannel takes the address from that interface and the
 * transport, gives every proxy its own ChannelFactory, and ties the factory's end to the channel's
 * Closed and Faulted events. It also stores a BinaryTypeIO for the channel in a weak table, which
 * client code later reads back through TypeIO. CloseAlsoFaulted is the way to end such a channel,
 * and the factory is ended along with it.
 */
using System;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using NLog;
using RemotableObjects.WcfService;
using RemotableObjects.WcfService.Interface;
using RemoteCore.WCF.ClientServer;
using RemoteCore.WCF.Configuration;
using TubeStorage.Binary;

namespace RemotableObjects.WcfClient
{
    /// <summary>
    /// Makes the editor's channels to TubeScan's services on this machine. A channel is opened by
    /// its first call; closing it (or its fault) also ends its factory.
    /// </summary>
    public static class Client
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The binary type registry each channel was made with, for the client classes.
        /// </summary>
        private static readonly ConditionalWeakTable<object, BinaryTypeIO> s_TypeIOs = new ConditionalWeakTable<object, BinaryTypeIO>();

        /// <summary>
        /// The six Make…Channel methods differ only in the interface type argument, so the service
        /// address is chosen by that type together with useTcp.
        /// </summary>
        public static IWcfDataService MakeWcfDataChannel(DataContractType dataContractType, bool useTcp, TransferMode transferMode, SecurityMode tcpSecurityMode,
            bool tcpReliableSessionEnabled, NetNamedPipeSecurityMode pipeSecurityMode, BinaryTypeDef binaryTypes)
        {
            return MakeChannel<IWcfDataService>(dataContractType, useTcp, transferMode, tcpSecurityMode, tcpReliableSessionEnabled, pipeSecurityMode, binaryTypes);
        }

        public static IWcfFileService MakeWcfFileChannel(DataContractType dataContractType, bool useTcp, TransferMode transferMode, SecurityMode tcpSecurityMode,
            bool tcpReliableSessionEnabled, NetNamedPipeSecurityMode pipeSecurityMode, BinaryTypeDef binaryTypes)
        {
            return MakeChannel<IWcfFileService>(dataContractType, useTcp, transferMode, tcpSecurityMode, tcpReliableSessionEnabled, pipeSecurityMode, binaryTypes);
        }

        public static IWcfConfigService MakeWcfConfigChannel(DataContractType dataContractType, bool useTcp, TransferMode transferMode, SecurityMode tcpSecurityMode,
            bool tcpReliableSessionEnabled, NetNamedPipeSecurityMode pipeSecurityMode, BinaryTypeDef binaryTypes)
        {
            return MakeChannel<IWcfConfigService>(dataContractType, useTcp, transferMode, tcpSecurityMode, tcpReliableSessionEnabled, pipeSecurityMode, binaryTypes);
        }

        public static IWcfJobService MakeWcfJobChannel(DataContractType dataContractType, bool useTcp, TransferMode transferMode, SecurityMode tcpSecurityMode,
            bool tcpReliableSessionEnabled, NetNamedPipeSecurityMode pipeSecurityMode, BinaryTypeDef binaryTypes)
        {
            return MakeChannel<IWcfJobService>(dataContractType, useTcp, transferMode, tcpSecurityMode, tcpReliableSessionEnabled, pipeSecurityMode, binaryTypes);
        }

        public static IWcfWorkflowService MakeWcfWorkflowChannel(DataContractType dataContractType, bool useTcp, TransferMode transferMode, SecurityMode tcpSecurityMode,
            bool tcpReliableSessionEnabled, NetNamedPipeSecurityMode pipeSecurityMode, BinaryTypeDef binaryTypes)
        {
            return MakeChannel<IWcfWorkflowService>(dataContractType, useTcp, transferMode, tcpSecurityMode, tcpReliableSessionEnabled, pipeSecurityMode, binaryTypes);
        }

        public static IWcfRollTicketChangeService MakeWcfRollTicketChangeChannel(DataContractType dataContractType, bool useTcp, TransferMode transferMode, SecurityMode tcpSecurityMode,
            bool tcpReliableSessionEnabled, NetNamedPipeSecurityMode pipeSecurityMode, BinaryTypeDef binaryTypes)
        {
            return MakeChannel<IWcfRollTicketChangeService>(dataContractType, useTcp, transferMode, tcpSecurityMode, tcpReliableSessionEnabled, pipeSecurityMode, binaryTypes);
        }

        /// <summary>
        /// The reader and writer of the binary types of a channel made here.
        /// </summary>
        internal static BinaryTypeIO TypeIO(object channel)
        {
            // ConditionalWeakTable matches keys by reference, so only the exact proxy object
            // returned by MakeChannel is found. An entry disappears once its channel is garbage
            // collected.
            if (!s_TypeIOs.TryGetValue(channel, out BinaryTypeIO typeIO))
            {
                throw new ArgumentException("The channel was not made by the WCF client.", nameof(channel));
            }
            return typeIO;
        }

        /// <summary>
        /// Closes a channel, or aborts it when it is faulted or the service is gone.
        /// </summary>
        internal static void CloseAlsoFaulted(object channel)
        {
            // Every proxy from ChannelFactory implements ICommunicationObject; any other object
            // makes this cast throw InvalidCastException.
            var communication = (ICommunicationObject)channel;
            // Close on a faulted channel throws, so a faulted channel is aborted at once and Close
            // is skipped.
            if (communication.State == CommunicationState.Faulted)
            {
                communication.Abort();
                return;
            }
            try
            {
                communication.Close();
            }
            catch (Exception e) when (e is CommunicationException || e is TimeoutException)
            {
                logger.Info(e, "WCF channel could not be closed; aborted.");
                // Abort also moves the channel to Closed, so the Closed handler below still ends
                // the factory.
                communication.Abort();
            }
        }

        private static T MakeChannel<T>(DataContractType dataContractType, bool useTcp, TransferMode transferMode, SecurityMode tcpSecurityMode,
            bool tcpReliableSessionEnabled, NetNamedPipeSecurityMode pipeSecurityMode, BinaryTypeDef binaryTypes)
        {
            // The endpoint address is looked up from the service interface and the transport
            // choice.
            var address = new EndpointAddress(WcfServiceEndpoints.Address(typeof(T), useTcp));
            // Each proxy gets its own factory, so the handlers below can tie the factory's
            // lifetime to this one channel.
            var factory = new ChannelFactory<T>(WcfBindings.Create(dataContractType, useTcp, transferMode, tcpSecurityMode, tcpReliableSessionEnabled, pipeSecurityMode), address);
            // CreateChannel does not open the proxy; WCF opens it on the first service call.
            T channel = factory.CreateChannel();
            var communication = (ICommunicationObject)channel;
            // Ending the factory ends its channel again (under Mono it raises Closed once more),
            // so only a factory that is still open is ended.
            communication.Closed += (sender, e) =>
            {
                // A factory that is Closing, Closed or Faulted is skipped. This stops a channel
                // that is closed again by its factory's close from closing the factory a second
                // time.
                if (factory.State == CommunicationState.Created || factory.State == CommunicationState.Opened)
                {
                    factory.Close();
                }
            };
            // Abort rather than Close is used here, because Abort does not wait on a broken
            // connection.
            communication.Faulted += (sender, e) =>
            {
                if (factory.State == CommunicationState.Created || factory.State == CommunicationState.Opened)
                {
                    factory.Abort();
                }
            };
            // ConditionalWeakTable.Add throws if the key is already present, but each
            // CreateChannel call yields a new proxy object. The stored registry is built from
            // binaryTypes, so the channel's BinaryTypeIO is fixed when the channel is made.
            s_TypeIOs.Add(channel, new BinaryTypeIO(binaryTypes));
            logger.Debug("WCF channel to {0} made ({1} encoding)", address.Uri, dataContractType);
            return channel;
        }
    }
}
