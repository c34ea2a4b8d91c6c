using System.IO;
using System.Text;
using RemotableObjects.WcfService.Interface;
using TubeSystem.StateManager.Production;

namespace RemotableObjects.WcfClient
{
    /// <summary>
    /// TubeScan's job and production roll, read through a job channel.
    /// </summary>
    public class nqWcfJob
    {
        private readonly IWcfJobService m_Channel;

        public nqWcfJob(IWcfJobService channel)
        {
            m_Channel = channel;
        }

        /// <summary>
        /// Everything TubeScan tells about its job, in the order it writes it: productionRollID is
        /// the roll's directory, productionUniqueRollID the job's directory, the two counters the
        /// net repeats and the difference (defective) repeats of the roll.
        /// </summary>
        public void GetAllData(out ProductionStateId productionState, out string machineSerialNumber, out int activeLanes, out string productionOperator,
            out string rollID, out string productionRollID, out string uniqueRollID, out string productionArticleID, out string productionUniqueRollID,
            out int rollNumber, out int repeatCounterTotal, out int defectiveRepeatCounterTotal)
        {
            // TubeScan writes the strings in the system's default encoding; both run here.
            using (var reader = new BinaryReader(m_Channel.GetAllJobData(), Encoding.Default))
            {
                productionState = (ProductionStateId)reader.ReadInt32();
                machineSerialNumber = reader.ReadString();
                activeLanes = reader.ReadInt32();
                productionOperator = reader.ReadString();
                rollID = reader.ReadString();
                productionRollID = reader.ReadString();
                uniqueRollID = reader.ReadString();
                productionArticleID = reader.ReadString();
                productionUniqueRollID = reader.ReadString();
                rollNumber = reader.ReadInt32();
                repeatCounterTotal = reader.ReadInt32();
                defectiveRepeatCounterTotal = reader.ReadInt32();
            }
        }
    }
}
