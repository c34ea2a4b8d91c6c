using Brilato.Core.SystemQueues;
using TubeSystem.Objects.Orders;
using TubeSystem.StateManager.Production;
using TubeSystem.Workflow.NetCounters;

namespace Brilato.Core
{
    public static partial class GD
    {
        /// <summary>
        /// State of the running production.
        /// </summary>
        public static class Production
        {
            /// <summary>
            /// True while defects are inspected.
            /// </summary>
            public static bool InspectionEnabled { get; set; }

            /// <summary>
            /// Keeps the IO controller outputs when the cameras stop.
            /// </summary>
            public static bool KeepControllerAlive { get; set; }

            /// <summary>
            /// The repeat the inspection works on and the sublot it belongs to.
            /// </summary>
            public static ProcessedRepeatInfo CurrentProcessedRepeatInfo { get; } = new ProcessedRepeatInfo();

            /// <summary>
            /// Per camera: true when the shadow buffer holds the white balance in use, so the next
            /// calculation fills the main buffer.
            /// </summary>
            public static bool[] UseWhiteBalanceShadowBuffer { get; set; } = new bool[StripeCameraSlots];

            /// <summary>
            /// Where the production stands: no workflow, make-ready or in production. It starts
            /// without a workflow.
            /// </summary>
            public static ProductionState State { get; } = StartState();

            /// <summary>
            /// The order in production and the roll ID of the next roll.
            /// </summary>
            public static OrderManagement OrderManagement { get; } = new OrderManagement();

            /// <summary>
            /// Ticket of the roll in production; a copy of the empty roll while none runs.
            /// </summary>
            public static RollTicket CurrentRollTicket { get; set; } = RollTicket.Empty.Clone();

            /// <summary>
            /// Name of the job (article) loaded for production; null while none is loaded.
            /// </summary>
            public static string CurrentlyLoadedJobName { get; set; }

            /// <summary>
            /// True when the operator chose to update the job about to load to this version
            /// before it loads (set by the job list, read by the job load).
            /// </summary>
            public static bool UpdateJobBeforeLoad { get; set; }

            /// <summary>
            /// True while the dynamic roll map runs, drawn as the web passes.
            /// </summary>
            public static bool RunDynamicRollMap { get; set; }

            /// <summary>
            /// The live view shows the camera images.
            /// </summary>
            public static bool ShowLiveImages { get; set; } = true;

            /// <summary>
            /// The live view shows the images without their layout (debug).
            /// </summary>
            public static bool DisableLiveImageLayout { get; set; }

            /// <summary>
            /// Every new image of the traversing camera is announced (debug).
            /// </summary>
            public static bool RaiseNewTraversingCameraImageEvent { get; set; }

            /// <summary>
            /// Pixels the simulated camera images are moved sideways (-50 to 50).
            /// </summary>
            public static int SimulationXOffset { get; set; }

            /// <summary>
            /// Entries a signal queue holds at most.
            /// </summary>
            private const int SignalQueueCapacity = 1024;

            private static bool s_MachineStopped;

            /// <summary>
            /// Signals that stop the machine (the rewinder's final stops), by camera line.
            /// </summary>
            public static nqRingBufferWithPriority<nqSignalEntry, long> qFinalStop { get; } = new nqRingBufferWithPriority<nqSignalEntry, long>(SignalQueueCapacity);

            /// <summary>
            /// Defect signals, by camera line.
            /// </summary>
            public static nqRingBufferWithPriority<nqSignalEntry, long> qDefects { get; } = new nqRingBufferWithPriority<nqSignalEntry, long>(SignalQueueCapacity);

            private static bool s_ReferenceImagePresent;

            /// <summary>
            /// True while the job has a reference image; a change is announced through
            /// tsProductionData.ReferenceImagePresentChanged.
            /// </summary>
            public static bool ReferenceImagePresent
            {
                get { return s_ReferenceImagePresent; }
                set
                {
                    if (value == s_ReferenceImagePresent)
                        return;
                    s_ReferenceImagePresent = value;
                    tsProductionData.RaiseReferenceImagePresentChanged(value);
                }
            }

            /// <summary>
            /// True while the machine stands; a change is announced through
            /// tsProductionData.MachineStoppedStateChanged.
            /// </summary>
            public static bool MachineStopped
            {
                get { return s_MachineStopped; }
                set
                {
                    if (value == s_MachineStopped)
                        return;
                    s_MachineStopped = value;
                    tsProductionData.RaiseMachineStoppedStateChanged(value);
                }
            }

            /// <summary>
            /// The processing of the zones drawn on the reference image (zone map, labels, magic
            /// wand); the program creates it once the cameras are initialised.
            /// </summary>
            public static nqZoneProcessing ZoneProcessing { get; set; }

            /// <summary>
            /// The defects waiting to reach the target (the defect queue), by camera line.
            /// </summary>
            public static nqErrorQueue qErrorQueue { get; } = new nqErrorQueue(SignalQueueCapacity);

            /// <summary>
            /// Per stripe camera: lines of its AOI above the stripe, left out when the stripe is
            /// copied.
            /// </summary>
            public static int[] NumberOfLinesToSkipFromTopDuringCopyStripe { get; } = new int[StripeCameraSlots];

            /// <summary>
            /// Takes the lines to skip from the AOI start offset of the system settings: every
            /// camera's AOI starts that many lines above its stripe (none below zero).
            /// </summary>
            public static void UpdateNumberOfLinesToSkipFromTopDuringCopyStripe()
            {
                int skip = System.Math.Max(0, SystemSettings.AoiStartOffset);
                for (int i = 0; i < NumberOfLinesToSkipFromTopDuringCopyStripe.Length; i++)
                    NumberOfLinesToSkipFromTopDuringCopyStripe[i] = skip;
            }

            /// <summary>
            /// Height of a repeat in camera lines, averaged over the last ten measurements.
            /// </summary>
            public static nqAveragedValue DynRepeatHeight { get; } = new nqAveragedValue(10);

            private static ProductionState StartState()
            {
                ProductionState state = ProductionState.Instance;
                if (state.Current == null)
                    state.Reset();
                return state;
            }
        }
    }
}
