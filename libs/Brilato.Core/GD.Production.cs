using System.Linq;
using Brilato.Core.Services;
using Brilato.Core.SystemQueues;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using TubeContracts.Enums;
using TubeContracts.Hardware;
using TubeSystem;
using TubeSystem.Workflow.DirectoryQueues;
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
            /// Name of the job (article) loaded for production; null while none is loaded. A change
            /// is announced through tsProductionData.CurrentlyLoadedJobNameChangedEvent.
            /// </summary>
            public static string CurrentlyLoadedJobName
            {
                get { return s_CurrentlyLoadedJobName; }
                set
                {
                    s_CurrentlyLoadedJobName = value;
                    tsProductionData.RaiseCurrentlyLoadedJobNameChanged(value, false);
                }
            }

            private static string s_CurrentlyLoadedJobName;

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
            /// Signals that stop the machine (the rewinder's final stops), by camera line; the
            /// final stop pin is high while the signal is on.
            /// </summary>
            public static nqRingBufferWithPriority<nqSignalEntry, long> qFinalStop { get; } = new nqRingBufferWithPriority<nqSignalEntry, long>(SignalQueueCapacity) { OutputPins = (lanes, done) => IOPins.FinalStop };

            /// <summary>
            /// Defect signals, by camera line; the defect output (DefectOutputPins) is high while
            /// the signal is on.
            /// </summary>
            public static nqRingBufferWithPriority<nqSignalEntry, long> qDefects { get; } = new nqRingBufferWithPriority<nqSignalEntry, long>(SignalQueueCapacity) { OutputPins = DefectOutputPins };

            /// <summary>
            /// The defect output as the IO control settings' DefectControlMethod chooses it: with
            /// the lane outputs the pins of the signal's lanes as 002's IO4LanesStrategy (Q1 to Q4:
            /// lanes 1 to 4) and IO6LanesStrategy (Lane1_3 with lanes 1 to 3 for the first half of
            /// the signal, lanes 4 to 6 for the second) set them, none when disabled, else the
            /// defect pin.
            /// </summary>
            private static IOPins DefectOutputPins(uint lanes, double done)
            {
                int first = done < 0.5 ? 0 : 3;
                switch ((ServiceExtensions.Settings?[SettingsType.IOControl] as IIOControlSettings)?.DefectControlMethod)
                {
                    case DefectSignalOutputMethod.LaneOutput4:
                        return (IOPins)((lanes & 0xFu) * (uint)IOPins.Q1);
                    case DefectSignalOutputMethod.LaneOutput6:
                        return (first == 0 ? IOPins.Lane1_3 : 0) | (LaneMask.HasLaneDefect(lanes, first) ? IOPins.Lane4_5 : 0)
                            | (LaneMask.HasLaneDefect(lanes, first + 1) ? IOPins.Lane3_6 : 0) | (LaneMask.HasLaneDefect(lanes, first + 2) ? IOPins.Lane2_7 : 0);
                    case DefectSignalOutputMethod.Disabled:
                        return 0;
                    default:
                        return IOPins.DefectIO;
                }
            }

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
                    tsProductionData.RaiseReferenceImagePresentChanged();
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
            /// Height of a repeat in camera lines, averaged over the last ten measurements; made
            /// anew with the repeat's height by CreateDynRegistrationY.
            /// </summary>
            public static nqAveragedValue DynRepeatHeight { get; private set; } = new nqAveragedValue(10);

            /// <summary>
            /// Windows shuts down when the program exits (the operator chose it in the exit window).
            /// </summary>
            public static bool GotoOSOnExit { get; set; }

            /// <summary>
            /// The web is registered (followed in X and Y) on every repeat.
            /// </summary>
            public static bool SyncCorrectionEnabled { get; set; }

            /// <summary>
            /// The defect file the roll map of the running roll is written to: rollmap.tdf in the
            /// roll's folder (the reports folder, as for an external roll, before the first ticket).
            /// </summary>
            public static string DefectFilm => System.IO.Path.Combine(nqDirectory.pathReports, CurrentRollTicket.AbsoluteDirectory, "rollmap.tdf");

            private static bool s_ReplaceLiveViewByReferenceImage;

            /// <summary>
            /// The live view shows the reference image instead of the camera images; a change is
            /// announced through tsProductionData.ReplaceLiveViewByReferenceImageChanged.
            /// </summary>
            public static bool ReplaceLiveViewByReferenceImage
            {
                get { return s_ReplaceLiveViewByReferenceImage; }
                set
                {
                    if (value == s_ReplaceLiveViewByReferenceImage)
                        return;
                    s_ReplaceLiveViewByReferenceImage = value;
                    tsProductionData.RaiseReplaceLiveViewByReferenceImageChanged();
                }
            }

            /// <summary>
            /// How well the repeat taken as reference was registered (0 to 1).
            /// </summary>
            public static double CurrentFineRegistrationPrecisionReference { get; set; }

            /// <summary>
            /// tsProductionData.CameraInitializedOK.
            /// </summary>
            public static bool CameraInitializedOK => tsProductionData.CameraInitializedOK;

            /// <summary>
            /// The signal outputs wait until the operator has confirmed the last defect.
            /// </summary>
            public static bool WaitForManualDefectConfirmation { get; set; }

            /// <summary>
            /// Repeats since the machine last started (the start-up repeats are inspected slowly)
            /// and since the program last reset its counters.
            /// </summary>
            public static int NumberOfRepeatsSinceLastMachineStart { get; set; }
            public static long NumberOfRepeatsSinceLastProgramReset { get; set; }

            /// <summary>
            /// The program runs in developer mode (windows placed for debugging).
            /// </summary>
            public static bool DeveloperMode { get; set; }

            /// <summary>
            /// True while the stripe cameras acquire images.
            /// </summary>
            public static bool CameraAcquisitionEnabled { get; set; }

            /// <summary>
            /// The loaded job's name, or the name of the folder used without a job.
            /// </summary>
            public static string CurrentlyLoadedJobNameOrNoName => CurrentlyLoadedJobName ?? nqDirectory.noJob_subdir;

            /// <summary>
            /// The folder of the loaded job (the folder used without a job while none is loaded).
            /// </summary>
            public static string CurrentlyLoadedJobBaseDirectory => System.IO.Path.Combine(nqDirectory.pathJobs, CurrentlyLoadedJobNameOrNoName);

            public static string CurrentJobDirectory => CurrentlyLoadedJobBaseDirectory;

            /// <summary>
            /// The reference image has been compared against the job's PDF.
            /// </summary>
            public static bool ReferenceImageComparedAgainstPDF { get; set; }

            /// <summary>
            /// The processing thread is asked to pause (Pause...) and tells that it has paused
            /// (...Paused).
            /// </summary>
            public static volatile bool PauseNormalDataProcessing;
            public static volatile bool NormalDataProcessingPaused;

            /// <summary>
            /// The stop at the total repeat count has been signalled for this roll (defect stop
            /// and final stop).
            /// </summary>
            public static bool RepeatCounterForDefectAlreadyTrigged { get; set; }
            public static bool RepeatCounterForFinalStopAlreadyTrigged { get; set; }

            /// <summary>
            /// The waste states of the lanes and of the web.
            /// </summary>
            public static WasteOperationControl WasteOperationControl { get; } = new WasteOperationControl();

            /// <summary>
            /// The workflow (orders, rolls, net counters) runs.
            /// </summary>
            public static bool RunWorkflow { get; set; }

            /// <summary>
            /// The roll in production is finished: its ticket takes the roll counter's repeat,
            /// defective and not-inspected counts and moves from the production queue to the
            /// pending queue.
            /// </summary>
            public static void FinishRoll()
            {
                var rollCounter = (JalbeNix.ServiceRegistry.ServiceContracts.IRollCounterReadService)ServiceExtensions.Services[ServiceType.RollCounterRead];
                CurrentRollTicket.RepeatCounter = rollCounter.RepeatCount;
                CurrentRollTicket.DefectCounter = rollCounter.DefectiveRepeatCount;
                CurrentRollTicket.InspectionOffCounter = rollCounter.NotInspectedRepeats;
                new ProductionRollTicketQueues().FinishRoll(CurrentRollTicket);
            }

            /// <summary>
            /// The next roll gets its ticket: of the current order while in production (with the
            /// workflow its ticket stands in the production queue below the orders folder, its
            /// folder one level under the order's), else an external roll; it keeps the repeat configuration of the roll
            /// before. The storage service's roll scope becomes the new roll's folder.
            /// </summary>
            public static void GenerateNewRollTicket()
            {
                CurrentRollTicket = new RollTicket(null, System.Environment.MachineName, State.IsInProduction, OrderManagement.Current, OrderManagement.NextRollID,
                    CurrentRollTicket.RepeatConfig, nqDirectory.pathReports, System.IO.Path.Combine(nqDirectory.PathOrders, nqDirectory.PathTicketQueueProduction), CurrentlyLoadedJobName);
                if (State.IsInProduction && RunWorkflow)
                    new ProductionRollTicketQueues().StartNewRoll(CurrentRollTicket);
                (ServiceExtensions.Services[ServiceType.Storage] as StorageService)?.LoadRoll(CurrentRollTicket);
            }

            /// <summary>
            /// A new reference image is taken from the next repeat.
            /// </summary>
            public static bool TakeNewReference { get; set; }

            /// <summary>
            /// Snapshots of the repeats are recorded.
            /// </summary>
            public static bool RunSnapshotRecording { get; set; }

            /// <summary>
            /// Ready for production: the cameras run and a reference image is present.
            /// </summary>
            public static bool IsReady => CameraInitializedOK && ReferenceIsValid;

            /// <summary>
            /// The reference image is present and none is being taken.
            /// </summary>
            public static bool ReferenceIsValid => ReferenceImagePresent && !TakeNewReference;

            /// <summary>
            /// The defect queue runs and is shown (as a list or graphically).
            /// </summary>
            public static bool RunDefectQueue { get; set; }
            public static bool ShowGraphicalPlacementQueue { get; set; }
            public static bool AllowDefectQueue { get; set; }

            /// <summary>
            /// The rewinder's roll map is in step with the inspection.
            /// </summary>
            public static bool RewinderIsSynced { get; set; }

            /// <summary>
            /// Top line of the repeat zone in the camera image (lines).
            /// </summary>
            public static int CameraRepeatY { get; set; }

            /// <summary>
            /// Y registration and best X match, averaged over the last repeats; made anew when the
            /// repeat changes.
            /// </summary>
            public static nqAveragedValue DynRegistrationY { get; private set; } = new nqAveragedValue(10);
            public static nqAveragedValue DynBestMatchX { get; private set; } = new nqAveragedValue(10);

            public static void CreateDynRegistrationY(int repeatHeight_lines)
            {
                DynRegistrationY = new nqAveragedValue(10);
                DynRepeatHeight = new nqAveragedValue(10);
                DynRepeatHeight.PushOnly(repeatHeight_lines);
            }

            public static void CreateDynBestMatchX()
            {
                DynBestMatchX = new nqAveragedValue(10);
            }

            /// <summary>
            /// The camera temperatures are shown.
            /// </summary>
            public static bool ShowCameraTemperature { get; set; }

            /// <summary>
            /// Histograms of the live repeat and of the reference along X and Y, and their second
            /// differences, from which the registration is found.
            /// </summary>
            public static int[] HistogramActXData = new int[HistogramSize];
            public static int[] HistogramRefXData = new int[HistogramSize];
            public static int[] HistogramActYData = new int[HistogramSize];
            public static int[] HistogramRefYData = new int[HistogramSize];
            public static int[] HistogramDif2XData = new int[HistogramSize];
            public static int[] HistogramDif2YData = new int[HistogramSize];

            private const int HistogramSize = 65536;

            /// <summary>
            /// Lines shown and lines kept (not shown) above and below a repeat.
            /// </summary>
            public static int NumberOfVisibleExtraLinesBeforeAndAfterRepeat { get; set; }
            public static int NumberOfInvisibleExtraLinesBeforeAndAfterRepeat { get; set; }

            /// <summary>
            /// Registration of the current repeat and the last one registered well (fields: the
            /// inspection changes their parts).
            /// </summary>
            public static sRegistration RegistrationXY;
            public static sRegistration LastGoodRegistration;

            /// <summary>
            /// How well the current and the last repeat matched the reference (0 to 1; -1: none).
            /// </summary>
            public static double CurrentFineRegistrationPrecision { get; set; }
            public static double LastFineRegistrationPrecision { get; set; } = -1;

            /// <summary>
            /// The camera images are recorded as a film.
            /// </summary>
            public static bool MakeFilm { get; set; }

            /// <summary>
            /// Which repeat the reference image (and its shadow) was taken from.
            /// </summary>
            public static ReferenceRepeat ReferenceRepeat { get; } = new ReferenceRepeat();

            /// <summary>
            /// The inspection methods that run: coarse (min/max) and fine.
            /// </summary>
            public static bool RunCoarseInspection { get; set; }
            public static bool RunFineInspection { get; set; }

            /// <summary>
            /// Defective repeats in a row.
            /// </summary>
            public static int DefectRepeatAccumulated { get; set; }

            /// <summary>
            /// Live view options (debug): the full stripe height, the inspection foreground map
            /// instead of the defect image, and no live view at all.
            /// </summary>
            public static bool ShowLiveImagesInFullHeightDuringProcessStripedImage { get; set; }
            public static bool ShowLiveImagesInFullHeightDuringSpecialProcessBuffer { get; set; }
            public static bool ShowInspectionForegroundMapInsteadOfDefectImageInLiveView { get; set; }
            public static bool SuppressLiveImageView { get; set; }

            /// <summary>
            /// Repeats the live view shows side by side.
            /// </summary>
            public static int NumberOfRepeatsToShowInLiveView { get; set; } = 1;

            /// <summary>
            /// The defect images are shown.
            /// </summary>
            public static bool ShowDefectImages { get; set; } = true;

            /// <summary>
            /// The illumination (LEDs) has been set.
            /// </summary>
            public static bool LEDSet { get; set; }

            /// <summary>
            /// How defects are enhanced for viewing.
            /// </summary>
            public static nqVisualDefectEnhancement VisualDefectEnhancement { get; set; }

            /// <summary>
            /// The stripe cameras are triggered by the software instead of the encoder.
            /// </summary>
            public static bool SoftwareTriggerForStripeCamerasEnabled { get; set; }

            /// <summary>
            /// Brings the runtime state up for the initialised cameras: lines to skip per camera.
            /// </summary>
            public static void InitAfterCameraInitializiation()
            {
                UpdateNumberOfLinesToSkipFromTopDuringCopyStripe();
            }

            /// <summary>
            /// The stripes are only acquired (no inspection; without display: not shown either);
            /// CaptureOnly for a run started with /captureonly.
            /// </summary>
            public static bool CaptureOnly => AuxiliaryFunctions.CommandLineParser.Arguments.Instance["captureonly"].IsSet;
            public static bool CaptureOnlyWithoutDisplay { get; set; }

            private static bool s_InspectionHasRunOnLastRepeat;

            /// <summary>
            /// Whether the last repeat was inspected; a change is announced with the repeat
            /// through tsProductionData.InspectionHasRunOnLastRepeatChanged.
            /// </summary>
            public static bool InspectionHasRunOnLastRepeat
            {
                get { return s_InspectionHasRunOnLastRepeat; }
                set
                {
                    if (value == s_InspectionHasRunOnLastRepeat)
                        return;
                    s_InspectionHasRunOnLastRepeat = value;
                    tsProductionData.RaiseInspectionHasRunOnLastRepeatChanged(value, (ulong)NumberOfRepeatsSinceLastProgramReset);
                }
            }

            /// <summary>
            /// tsProductionData.Instance.RaiseNewMasterCameraStripeOnEagleViewEvent.
            /// </summary>
            public static void RaiseNewMasterCameraStripeOnEagleViewEvent(System.IntPtr masterCameraStripe)
            {
                tsProductionData.Instance.RaiseNewMasterCameraStripeOnEagleViewEvent(masterCameraStripe);
            }

            /// <summary>
            /// Resets the values accumulated over the repeats: defective repeats in a row and the
            /// repeats since the machine started.
            /// </summary>
            public static void ResetAccumulatedValues()
            {
                DefectRepeatAccumulated = 0;
                NumberOfRepeatsSinceLastMachineStart = 0;
            }

            /// <summary>
            /// Gives the roll in production the repeat configuration of the settings: the repeat
            /// height, the image width and the web between the lane boundaries in millimetres, and
            /// the lanes that have a width (GD.Settings.Lanes, window pixels, in millimetres of the
            /// image) with the images per lane.
            /// </summary>
            public static void UpdateRepeatConfig(bool settingsChanged = false)
            {
                nqUserSettings settings = GD.Settings;
                double resolution = settings.CameraResolution_mm;
                double mmPerWindowPixel = resolution / settings.UserControlWindowScaleWidth;
                LaneSize[] lanes = settings.Lanes.Where(l => l.width > 0)
                    .Select(l => new LaneSize(l.left_pos * mmPerWindowPixel, l.width * mmPerWindowPixel)).ToArray();
                int imagesPerLane = (JalbeNix.ServiceRegistry.ServiceExtensions.Settings?[JalbeNix.ServiceRegistry.ServiceContracts.SettingsType.Roll] as TubeContracts.Configuration.IRollSettings)?.ImagesPerLane ?? 1;
                CurrentRollTicket.RepeatConfig = new RepeatConfig(settings.PhysicalRepeatHeight_mm, settings.StripeWidthTotal * resolution, resolution, lanes.Length,
                    imagesPerLane, settings.RotateLiveImage, (settings.RightLaneBoundary - settings.LeftLaneBoundary) * mmPerWindowPixel, lanes);
            }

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
