/*
 * Typed BinaryList of nqWasteStartStop items that has none of the serialization attributes of the
 * disabled-lane list. Its constructors forward capacity and remoteUpdateBit unchanged, and
 * FullType names this concrete class instead of the generic base.
 */
using System;
using TubeStorage.Binary.BaseGenericClasses;
using System.Runtime;
using TubeSystem.Objects;

namespace TubeWpfControls.EventDefinition
{
    public class nqListLaneWaste : BinaryList<nqWasteStartStop>
    {
        #region Public Constructors
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public nqListLaneWaste() : base() { }

        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public nqListLaneWaste(int capacity) : base(capacity) { }

        public nqListLaneWaste(int capacity, int remoteUpdateBit) : base(capacity, remoteUpdateBit) { }
        #endregion Public Constructors

        #region Public Properties

        public override Type FullType => typeof(nqListLaneWaste);
        #endregion Public Properties


    }
}
