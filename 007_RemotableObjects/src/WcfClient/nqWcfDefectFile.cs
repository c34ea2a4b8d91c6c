using System.IO;
using NLog;
using RemotableObjects.WcfService.Interface;
using TubeRecorder.DefectFile;

namespace RemotableObjects.WcfClient
{
    /// <summary>
    /// The defect file TubeScan is writing, read by the editor on the same machine: the entries
    /// come from the file itself, its index through a file channel, brought up to date before
    /// each read.
    /// </summary>
    public class nqWcfDefectFile : nqDefectFile
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        private readonly IWcfFileService m_Channel;
        private bool m_AllIndexDataRead;
        private bool m_ChannelClosed;

        /// <summary>
        /// Opens aFileName in aFilePath (as the channel names them) for reading and takes over the
        /// whole index.
        /// </summary>
        public nqWcfDefectFile(IWcfFileService channel, int aNqConst_MaxNoOfLanesForSIMDAlgorithms, int aNqConst_MaxImagesPerLane, string aFilePath, string aFileName,
            uint aMaxNumberOfEntries)
            : base(aNqConst_MaxNoOfLanesForSIMDAlgorithms, aNqConst_MaxImagesPerLane, aFilePath, aFileName, aMaxNumberOfEntries)
        {
            m_Channel = channel;
            UpdateIndexFile();
        }

        /// <summary>
        /// The first time the whole index, later the entries written since.
        /// </summary>
        protected override void UpdateIndexFile()
        {
            if (m_AllIndexDataRead)
            {
                using (Stream data = m_Channel.GetNewIndexData())
                {
                    indexFile.ReadRemoteStreamOfNewData(data);
                }
            }
            else
            {
                using (Stream data = m_Channel.GetAllIndexData())
                {
                    indexFile.ReadRemoteStreamOfAllData(data);
                }
                m_AllIndexDataRead = true;
                logger.Info("Index of live defect file {0} taken over: {1} entries", FileName, indexFile.TotalNumberOfEntries);
            }
        }

        /// <summary>
        /// Also closes the file channel.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing && !m_ChannelClosed)
            {
                m_ChannelClosed = true;
                Client.CloseAlsoFaulted(m_Channel);
            }
        }
    }
}
