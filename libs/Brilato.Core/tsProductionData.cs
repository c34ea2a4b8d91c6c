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
        /// Raised when the job gets a reference image and when it is dropped (see
        /// GD.Production.ReferenceImagePresent).
        /// </summary>
        public static event Action ReferenceImagePresentChanged;

        internal static void RaiseReferenceImagePresentChanged()
        {
            ReferenceImagePresentChanged?.Invoke();
        }

        internal static void RaiseMachineStoppedStateChanged(bool machineStopped)
        {
            MachineStoppedStateChanged?.Invoke(machineStopped);
        }
        /// <summary>
        /// Handler of a defect found: camera position, queue position, the previous and the
        /// current data line with their registration, the registration quality, the repeat and
        /// whether the defect may be skipped.
        /// </summary>
        public delegate void ErrorDetectedHandler(long aCurrentCameraPosition, long aPosIndex, long aDataLinePrev, int aRegXPrev, long aDataLine, int aRegX, int aRegY, double aRegQuality, int repeatID, bool isSkippable);

        /// <summary>
        /// Called by the inspection for every defect found (the main window queues it).
        /// </summary>
        public static ErrorDetectedHandler EvtErrorDetected;

        /// <summary>
        /// Raised with the job's name (null: none) when another job is loaded, and whether it is
        /// modified.
        /// </summary>
        public static event Action<string, bool> CurrentlyLoadedJobNameChangedEvent;

        /// <summary>
        /// Raised when GD.Production.ReplaceLiveViewByReferenceImage changes.
        /// </summary>
        public static event Action ReplaceLiveViewByReferenceImageChanged;

        /// <summary>
        /// Raised with the new sideways offset of the simulated images (see SimulationXOffset).
        /// </summary>
        public static event Action<int> EvtSetSimulationXOffset;

        /// <summary>
        /// Raised when GD.Production.InspectionHasRunOnLastRepeat changes, with the repeat.
        /// </summary>
        public static event Action<bool, ulong> InspectionHasRunOnLastRepeatChanged;

        internal static void RaiseCurrentlyLoadedJobNameChanged(string jobName, bool modified)
        {
            CurrentlyLoadedJobNameChangedEvent?.Invoke(jobName, modified);
        }

        internal static void RaiseReplaceLiveViewByReferenceImageChanged()
        {
            ReplaceLiveViewByReferenceImageChanged?.Invoke();
        }

        internal static void RaiseSetSimulationXOffset(int simulationXOffset)
        {
            EvtSetSimulationXOffset?.Invoke(simulationXOffset);
        }

        internal static void RaiseInspectionHasRunOnLastRepeatChanged(bool inspectionHasRun, ulong repeatNumber)
        {
            InspectionHasRunOnLastRepeatChanged?.Invoke(inspectionHasRun, repeatNumber);
        }
    }
}
