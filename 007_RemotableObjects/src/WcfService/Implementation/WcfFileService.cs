using System.IO;
using System.ServiceModel;
using RemotableObjects.WcfService.Interface;
using TubeRecorder;
using TubeRecorder.DefectFile;

namespace RemotableObjects.WcfService.Implementation
{
    /// <summary>
    /// Serves the defect file the program's defect file service writes for the roll in
    /// production.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class WcfFileService : IWcfFileService
    {
        private readonly DefectFileService m_DefectFileService;

        /// <summary>
        /// Serves the file <paramref name="defectFileService"/> has open at the time of each call.
        /// </summary>
        public WcfFileService(DefectFileService defectFileService)
        {
            m_DefectFileService = defectFileService ?? throw new System.ArgumentNullException(nameof(defectFileService));
        }

        public string FilePath => DefectFile.FilePath;

        public string FileName => Path.GetFileName(DefectFile.FileName);

        public Stream GetAllIndexData() => DefectFile.GetAllIndexData();

        public Stream GetNewIndexData() => DefectFile.GetNewIndexData();

        private nqDefectFile DefectFile => m_DefectFileService.DefectFile ?? throw new FaultException("TubeScan has no defect file open.");
    }
}
