using System;

namespace Brilato.Core
{
    /// <summary>
    /// Events about the running production that windows and services follow.
    /// </summary>
    public partial class tsProductionData
    {
        /// <summary>
        /// The one instance the windows reach the production state through; its properties are
        /// the values of GD.Production, so both names read and write the same state.
        /// </summary>
        public static tsProductionData Instance { get; } = new tsProductionData();

        private tsProductionData()
        {
        }

        /// <summary>
        /// The job about to load is brought up to date (the settings updates of TubeUpdate) before
        /// it loads: GD.Production.UpdateJobBeforeLoad.
        /// </summary>
        public bool UpdateJobBeforeLoad
        {
            get { return GD.Production.UpdateJobBeforeLoad; }
            set { GD.Production.UpdateJobBeforeLoad = value; }
        }

        /// <summary>
        /// GD.Production.RunDynamicRollMap.
        /// </summary>
        public bool RunDynamicRollMap
        {
            get { return GD.Production.RunDynamicRollMap; }
            set { GD.Production.RunDynamicRollMap = value; }
        }

        /// <summary>
        /// GD.Production.ZoneProcessing.
        /// </summary>
        public nqZoneProcessing ZoneProcessing
        {
            get { return GD.Production.ZoneProcessing; }
            set { GD.Production.ZoneProcessing = value; }
        }

        /// <summary>
        /// GD.Production.UseWhiteBalanceShadowBuffer.
        /// </summary>
        public bool[] UseWhiteBalanceShadowBuffer => GD.Production.UseWhiteBalanceShadowBuffer;

        /// <summary>
        /// GD.Production.UpdateNumberOfLinesToSkipFromTopDuringCopyStripe.
        /// </summary>
        public void UpdateNumberOfLinesToSkipFromTopDuringCopyStripe()
        {
            GD.Production.UpdateNumberOfLinesToSkipFromTopDuringCopyStripe();
        }

        /// <summary>
        /// Raised with true when the machine stops and false when it runs again (see
        /// GD.Production.MachineStopped).
        /// </summary>
        public static event Action<bool> MachineStoppedStateChanged;

        /// <summary>
        /// Raised when the reference image changes: whether one is present, the repeat it was
        /// taken from and its registration quality.
        /// </summary>
        public static event Action<bool, ulong, double> ReferenceImageChanged;

        /// <summary>
        /// Raised with true when the job gets a reference image and false when it is dropped (see
        /// GD.Production.ReferenceImagePresent).
        /// </summary>
        public static event Action<bool> ReferenceImagePresentChanged;

        internal static void RaiseReferenceImagePresentChanged(bool present)
        {
            ReferenceImagePresentChanged?.Invoke(present);
        }

        internal static void RaiseMachineStoppedStateChanged(bool machineStopped)
        {
            MachineStoppedStateChanged?.Invoke(machineStopped);
        }
    }
}
