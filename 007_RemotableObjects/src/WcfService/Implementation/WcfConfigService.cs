using System;
using System.IO;
using System.ServiceModel;
using RemotableObjects.WcfService.Interface;

namespace RemotableObjects.WcfService.Implementation
{
    /// <summary>
    /// Serves the program's configuration; the program writes it when asked
    /// (TubeScanMain.ConfigServer_GetStaticSizesEvt, ConfigServer_GetLaneInfoEvt).
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class WcfConfigService : IWcfConfigService
    {
        /// <summary>
        /// Writes the four static sizes.
        /// </summary>
        public event Func<Stream> GetStaticSizesEvt;

        public Stream GetStaticSizes() => ProgramAnswer.Read(GetStaticSizesEvt, "static sizes");

        /// <summary>
        /// Writes the lanes: the number in use, then all lanes (left, width, enabled).
        /// </summary>
        public event Func<Stream> GetLaneInfoEvt;

        public Stream GetLaneInfo() => ProgramAnswer.Read(GetLaneInfoEvt, "lane info");
    }
}
