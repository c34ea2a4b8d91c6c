/*
 * Registers the binary-storable types of this program, each under a numeric id, on the
 * BinaryTypeDef and exposes the result. Registration runs on the first read of Instance while
 * mInstance is null. The array types are registered under their own ids, next to their element
 * list types. Changing or reusing a number changes which type that id maps to.
 */
using TubeInterop;

using TubeStorage.Binary;
using TubeStorage.Persistence;
using TubeWpfControls.EventDefinition;

namespace TubeSystem.Objects
{
    public class nqRegisterKnownBinaryTubeScanTypes
    {
        public static BinaryTypeDef Instance
        {
            get
            {
                // GetInstance runs only while mInstance is null, so a value assigned to the public
                // field beforehand skips all registrations.
                mInstance = mInstance ?? GetInstance();
                return mInstance;
            }
        }

        public static TubeStorage.Binary.BinaryTypeDef mInstance;

        private static BinaryTypeDef GetInstance()
        {
            // Registers on the object returned by BinaryTypeDef.Instance and returns that same
            // object.
            TubeStorage.Binary.BinaryTypeDef result = TubeStorage.Binary.BinaryTypeDef.Instance;
            result.RegisterType(typeof(DefectsData), 1);
            result.RegisterType(typeof(nqLaneDisabledStartStop), 2);
            result.RegisterType(typeof(nqListLaneDisabled), 3);
            result.RegisterType(typeof(nqListLaneDisabled[]), 4);
            result.RegisterType(typeof(nqWasteStartStop), 5);
            result.RegisterType(typeof(nqListLaneWaste), 6);
            result.RegisterType(typeof(nqListLaneWaste[]), 7);
            result.RegisterType(typeof(nqDefectBookmarksData), 8);
            result.RegisterType(typeof(nqOffOn), 9);
            result.RegisterType(typeof(nqListOffOn), 10);
            result.RegisterType(typeof(LaneError), 11);
            result.RegisterType(typeof(nqListLaneError), 12);
            result.RegisterType(typeof(nqListLaneError[]), 13);
            result.RegisterType(typeof(DefectWorkflowData), 14);
            result.RegisterType(typeof(nqListUserWasteZone), 15);
            result.RegisterType(typeof(nqUserWasteZone), 16);
            result.RegisterType(typeof(TubeSystem.Workflow.NetCounters.LaneNetCountersSupport), 17);
            result.RegisterType(typeof(TubeSystem.Workflow.NetCounters.WebNetCountersSupport), 18);
            result.RegisterType(typeof(Orders.RollTicket), 19);
            result.RegisterType(typeof(Bookmarks.CustomizableBookmarkList), 20);
            return result;
        }
    }
}
