/*
 * Typed BinaryList of nqLaneDisabledStartStop items, marked Serializable and as a collection data
 * contract. The constructors pass capacity and remoteUpdateBit straight to the base list and add
 * no logic of their own.
 */
using System;
using TubeStorage.Binary.BaseGenericClasses;
using System.Runtime;
using System.Runtime.Serialization;
using TubeSystem.Objects;

namespace TubeWpfControls.EventDefinition
{
    [Serializable()]
    [CollectionDataContract]
    public class nqListLaneDisabled : BinaryList<nqLaneDisabledStartStop>
    {
        #region Public Constructors
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public nqListLaneDisabled() : base() { }

        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public nqListLaneDisabled(int capacity) : base(capacity) { }

        public nqListLaneDisabled(int capacity, int remoteUpdateBit) : base(capacity, remoteUpdateBit) { }
        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Reports the derived class, so callers reading FullType see nqListLaneDisabled rather
        /// than the generic base list type.
        /// </summary>
        public override Type FullType => typeof(nqListLaneDisabled);
        #endregion Public Properties


    }
}
