using System;
using System.IO;
using System.ServiceModel;
using RemotableObjects.WcfService.Interface;

namespace RemotableObjects.WcfService.Implementation
{
    /// <summary>
    /// Serves the program's job and production roll; the program writes them when asked
    /// (TubeScanMain.JobServer_GetAllJobDataEvt).
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class WcfJobService : IWcfJobService
    {
        /// <summary>
        /// Writes the job data.
        /// </summary>
        public event Func<Stream> GetAllJobDataEvt;

        public Stream GetAllJobData() => ProgramAnswer.Read(GetAllJobDataEvt, "job data");
    }
}
