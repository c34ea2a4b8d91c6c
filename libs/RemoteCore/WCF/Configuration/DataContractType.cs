namespace RemoteCore.WCF.Configuration
{
    /// <summary>
    /// How the messages of the WCF link between TubeScan and its editor are written on the wire.
    /// Both ends must use the same.
    /// </summary>
    public enum DataContractType
    {
        /// <summary>
        /// Binary XML (the net.tcp and net.pipe default): compact, read by WCF only.
        /// </summary>
        Binary,

        /// <summary>
        /// Text XML (SOAP 1.2, UTF-8): larger, readable in message traces.
        /// </summary>
        Text,
    }
}
