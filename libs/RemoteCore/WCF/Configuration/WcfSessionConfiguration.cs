using System;
using System.ServiceModel;

namespace RemoteCore.WCF.Configuration
{
    /// <summary>
    /// Settings of the WCF link between TubeScan (the services) and the workflow editor (the
    /// clients). Both programs run on the same machine and must use the same values; the services
    /// listen on a named pipe or on TCP at the loopback address only.
    /// </summary>
    public static class WcfSessionConfiguration
    {
        /// <summary>
        /// Message encoding; binary by default.
        /// </summary>
        public static DataContractType DataContractType { get; set; } = DataContractType.Binary;

        /// <summary>
        /// TCP on 127.0.0.1 instead of a named pipe. Named pipes are the default on Windows;
        /// elsewhere (Mono) WCF has no named pipe transport, so TCP is.
        /// </summary>
        public static bool UseTcp { get; set; } = Environment.OSVersion.Platform != PlatformID.Win32NT;

        /// <summary>
        /// Buffered (default) or streamed transfer of the messages.
        /// </summary>
        public static TransferMode TransferMode { get; set; } = TransferMode.Buffered;

        /// <summary>
        /// Security of the TCP binding; transport security (the WCF default) by default.
        /// </summary>
        public static SecurityMode TcpSecurityMode { get; set; } = SecurityMode.Transport;

        /// <summary>
        /// WS-ReliableMessaging sessions over TCP; off by default (Mono's binding has none).
        /// </summary>
        public static bool TcpReliableSessionEnabled { get; set; }

        /// <summary>
        /// Security of the named pipe binding; transport security by default.
        /// </summary>
        public static NetNamedPipeSecurityMode PipeSecurityMode { get; set; } = NetNamedPipeSecurityMode.Transport;

        /// <summary>
        /// First TCP port of the services on 127.0.0.1; each service listens on this port plus its
        /// own offset.
        /// </summary>
        public static int TcpPort { get; set; } = 50810;
    }
}
