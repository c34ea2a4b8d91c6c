using System.IO;
using System.ServiceModel;

namespace RemotableObjects.WcfService.Interface
{
    /// <summary>
    /// TubeScan's configuration for the editor.
    /// </summary>
    [ServiceContract]
    public interface IWcfConfigService
    {
        /// <summary>
        /// Four int32: maximum reference images per roll, maximum images per lane, maximum defect
        /// entries (repeats) per roll, images per lane.
        /// </summary>
        [OperationContract]
        Stream GetStaticSizes();

        /// <summary>
        /// uint32 lanes in use, int32 count of all lanes, per lane int32 left, int32 width, bool
        /// enabled, then uint32 11.
        /// </summary>
        [OperationContract]
        Stream GetLaneInfo();
    }
}
