/*
 * Typed BinaryList of nqOffOn pairs with no remoteUpdateBit constructor, only the default and
 * capacity ones, unlike the lane lists. FullType reports nqListOffOn itself, not the generic base.
 */
using System;
using TubeStorage.Binary.BaseGenericClasses;
using System.Runtime;
using TubeSystem.Objects;

namespace TubeWpfControls.EventDefinition
{
    public class nqListOffOn : BinaryList<nqOffOn>
    {
        #region Public Constructors
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public nqListOffOn() : base() { }

        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public nqListOffOn(int capacity) : base(capacity) { }
        #endregion Public Constructors

        #region Public Properties

        public override Type FullType => typeof(nqListOffOn);
        #endregion Public Properties


    }
}
