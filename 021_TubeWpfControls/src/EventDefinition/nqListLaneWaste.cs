using System;
using TubeStorage.Binary.BaseGenericClasses;
using System.Runtime;

namespace TubeWpfControls.EventDefinition
{
    /// <summary>
    /// List of wasted sections, each a Start/Stop pair.
    /// </summary>
    public class nqListLaneWaste : BinaryList<nqLaneWasteStartStop>
    {
        #region Public Constructors
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public nqListLaneWaste() : base() { }

        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public nqListLaneWaste(int capacity) : base(capacity) { }
        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Returns this concrete list type rather than the generic base type.
        /// </summary>
        public override Type FullType => typeof(nqListLaneWaste);
        #endregion Public Properties


    }
}
