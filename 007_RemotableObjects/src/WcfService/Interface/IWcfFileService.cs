using System.IO;
using System.ServiceModel;

namespace RemotableObjects.WcfService.Interface
{
    /// <summary>
    /// The defect file TubeScan writes for the roll in production. The editor reads the file
    /// itself (same machine); the index of its entries comes through this service.
    /// </summary>
    [ServiceContract]
    public interface IWcfFileService
    {
        /// <summary>
        /// Folder of the defect file.
        /// </summary>
        string FilePath { [OperationContract] get; }

        /// <summary>
        /// Name of the defect file in FilePath.
        /// </summary>
        string FileName { [OperationContract] get; }

        /// <summary>
        /// Header and every record of the index; later calls of GetNewIndexData continue from it.
        /// </summary>
        [OperationContract]
        Stream GetAllIndexData();

        /// <summary>
        /// The index records written since the last call of either operation.
        /// </summary>
        [OperationContract]
        Stream GetNewIndexData();
    }
}
