using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using RemoteCore.WCF.Configuration;

namespace RemoteCore.WCF.ClientServer
{
    /// <summary>
    /// Bindings and addresses of the WCF link, the same for the services and their clients: a
    /// named pipe on this machine, or TCP on the loopback address.
    /// </summary>
    public static class WcfBindings
    {
        /// <summary>
        /// Path of every service below the pipe or TCP base address.
        /// </summary>
        private const string BasePath = "TubeScan";

        /// <summary>
        /// A net.tcp or net.pipe binding with the given settings. Messages may be as large as
        /// the defect lists and index data of a whole roll.
        /// </summary>
        /// <exception cref="NotSupportedException">A reliable session is asked for and the
        /// runtime's net.tcp binding has none (Mono).</exception>
        public static Binding Create(DataContractType dataContractType, bool useTcp, TransferMode transferMode, SecurityMode tcpSecurityMode,
            bool tcpReliableSessionEnabled, NetNamedPipeSecurityMode pipeSecurityMode)
        {
            Binding binding;
            if (useTcp)
            {
                var tcp = new NetTcpBinding(tcpSecurityMode)
                {
                    TransferMode = transferMode,
                    // The URI's host names the address to listen on, so the service is reachable
                    // from this machine only.
                    HostNameComparisonMode = HostNameComparisonMode.Exact,
                    MaxReceivedMessageSize = int.MaxValue,
                    MaxBufferSize = int.MaxValue,
                };
                SetMaxQuotas(tcp.ReaderQuotas);
                if (tcpReliableSessionEnabled)
                {
                    if (tcp.ReliableSession == null)
                    {
                        throw new NotSupportedException("The net.tcp binding of this runtime has no reliable session.");
                    }
                    tcp.ReliableSession.Enabled = true;
                }
                binding = tcp;
            }
            else
            {
                var pipe = new NetNamedPipeBinding(pipeSecurityMode)
                {
                    TransferMode = transferMode,
                    MaxReceivedMessageSize = int.MaxValue,
                    MaxBufferSize = int.MaxValue,
                };
                SetMaxQuotas(pipe.ReaderQuotas);
                binding = pipe;
            }

            if (dataContractType == DataContractType.Binary)
            {
                return binding;
            }

            // Text: the same transport with a text encoder in place of the binary one.
            BindingElementCollection elements = binding.CreateBindingElements();
            var binary = elements.Find<BinaryMessageEncodingBindingElement>();
            var text = new TextMessageEncodingBindingElement(MessageVersion.Soap12WSAddressing10, Encoding.UTF8);
            SetMaxQuotas(text.ReaderQuotas);
            elements[elements.IndexOf(binary)] = text;
            return new CustomBinding(elements);
        }

        /// <summary>
        /// Address of a service: net.pipe://localhost/TubeScan/name, or
        /// net.tcp://127.0.0.1:(TcpPort + portOffset)/TubeScan/name. Each service has its own port,
        /// since Mono cannot share one between listeners.
        /// </summary>
        public static Uri CreateAddress(bool useTcp, int portOffset, string serviceName)
        {
            return useTcp
                ? new Uri($"net.tcp://127.0.0.1:{WcfSessionConfiguration.TcpPort + portOffset}/{BasePath}/{serviceName}")
                : new Uri($"net.pipe://localhost/{BasePath}/{serviceName}");
        }

        private static void SetMaxQuotas(System.Xml.XmlDictionaryReaderQuotas quotas)
        {
            quotas.MaxArrayLength = int.MaxValue;
            quotas.MaxBytesPerRead = int.MaxValue;
            quotas.MaxStringContentLength = int.MaxValue;
        }
    }
}
