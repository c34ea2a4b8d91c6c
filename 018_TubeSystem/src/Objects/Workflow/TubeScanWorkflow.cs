using System.Collections.Generic;
using TubeStorage.Xml;
using TubeSystem.Objects.Orders;

namespace TubeSystem.Objects.Workflow
{
    /// <summary>
    /// Generic JobInfo class to abstract of all to other systems
    /// </summary>
    [CustomXmlSerializationOptions(false, true, false)]
    public class TubeScanWorkflow
    {
        #region FIELDS
        /// <summary>
        /// Current tube/Roll Information
        /// </summary>
        public RollTicket OrderPart;

        /// <summary>
        /// User defined waste Zone information which was used last time
        /// </summary>
        public List<nqUserWasteZone> UserWasteZones;

        /// <summary>
        /// User defined disabled lanes/cameras which was used last time
        /// </summary>
        public int[] UserDisabledLanes;
        #endregion

        #region LOAD/SAVE
        public static TubeScanWorkflow LoadFromFile(string fullPath)
        {
            // Delegates parsing entirely to CustomXmlDeserializer; the 0 argument is passed
            // through unchanged.
            return CustomXmlDeserializer.DeserializeTypeFile<TubeScanWorkflow>(fullPath, 0);
        }
        #endregion
    }
}
