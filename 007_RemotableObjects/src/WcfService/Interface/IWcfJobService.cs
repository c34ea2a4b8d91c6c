using System.IO;
using System.ServiceModel;

namespace RemotableObjects.WcfService.Interface
{
    /// <summary>
    /// TubeScan's job and production roll for the editor.
    /// </summary>
    [ServiceContract]
    public interface IWcfJobService
    {
        /// <summary>
        /// In this order (strings as BinaryWriter writes them in the system's default encoding):
        /// int32 production state, machine serial number, int32 lanes, operator, roll ID, roll
        /// directory, unique roll ID, article ID, job directory, int32 roll number, int32 net
        /// repeat counter, int32 difference (defective) counter.
        /// </summary>
        [OperationContract]
        Stream GetAllJobData();
    }
}
