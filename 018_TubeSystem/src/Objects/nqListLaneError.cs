using System.Linq;
using TubeStorage.Binary.BaseGenericClasses;

namespace TubeSystem.Objects
{
    /// <summary>
    /// Defects or track events of one lane in the order they were found.
    /// </summary>
    public class nqListLaneError : BinaryList<LaneError>
    {
        public nqListLaneError() : base() { }

        public nqListLaneError(int capacity, int remoteUpdateBit) : base(capacity, remoteUpdateBit) { }

        /// <summary>
        /// True while the entries are mirrored (see InvertEntries).
        /// </summary>
        public bool IsInverted { get; private set; }

        /// <summary>
        /// Mirrors every position within 0..maximum and reverses the order, so the list stays
        /// sorted; a second call restores the original.
        /// </summary>
        public void InvertEntries(double maximum)
        {
            foreach (var error in this)
            {
                error.Invert(maximum);
            }
            Reverse();
            IsInverted = !IsInverted;
        }
    }

    /// <summary>
    /// User waste zones as one binary list.
    /// </summary>
    public class nqListUserWasteZone : BinaryList<nqUserWasteZone>
    {
    }
}
