using System.IO;
using System.ServiceModel;

namespace RemotableObjects.WcfService.Interface
{
    /// <summary>
    /// TubeScan's defect data of the roll in production, for the workflow editor: the machine
    /// counters with the update masks, and the entries of the per-lane lists.
    /// </summary>
    [ServiceContract]
    public interface IWcfDataService
    {
        /// <summary>
        /// Production state, clear counter, position, maximum, roll counters and update masks.
        /// The editor also calls it to see whether TubeScan answers at all.
        /// </summary>
        [OperationContract]
        MachineCounters GetAllMachineCounters();

        /// <summary>
        /// The entries of each asked list from its start on, as a binary object stream: header,
        /// int32 count, then per list int32 list, int32 index, int32 start as sent (0 when the
        /// list has become shorter than the start asked), the list record and, for defects and
        /// track events, an int32 defect size per entry.
        /// </summary>
        [OperationContract]
        Stream GetLists(ListRange[] ranges);
    }
}
