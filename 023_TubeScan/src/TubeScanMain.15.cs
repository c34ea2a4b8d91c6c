/*
 * Holds the message handlers that pack lane layout, storage sizes and job data into binary
 * streams, and the handler that unpacks net-counter updates. It also holds the worker that drains
 * the shared sequential task queue and the accounting for stretches with lost camera sync. The
 * stream builders read the roll settings and production state from the service registry on each
 * call, so each reply reflects the values at that moment. The worker needs a boundary-change task
 * before any inspection or defect task, because those use the shared blob filters it creates.
 * Lost-sync accounting is a start call when an active error arrives and a stop call on the next
 * repeat, which turns elapsed time and speed into not-inspected repeats, lost meters and a
 * camera-error bookmark.
 */
using NLog;
using Brilato.Core;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using TubeContracts.Configuration;
using TubeContracts.Enums;
using TubeContracts.Hardware;
using TubeContracts.Structs;
using TubeHardware;
using TubeInterop;
using TubeRecorder;
using TubeSpeedAlgorithms;
using TubeStorage.Binary;
using TubeSystem.Objects;
using TubeSystem.Objects.Bookmarks;
using TubeSystem.StateManager.Production;
using TubeSystem.Workflow.NetCounters;
using ServiceRegistry = JalbeNix.ServiceRegistry;

namespace TubeScan
{
    using System.Globalization;

    /// <summary>
    /// The main form of tubescan application.
    /// </summary>
    public partial class TubeScanMain : Form, nqIHardwareInfo
    {
        /// <summary>
        /// Static copy of sRegistration.Zero, shared by every instance of the form.
        /// </summary>
        private static Brilato.Core.sRegistration zeroRegistration = sRegistration.Zero;
        /// <summary>
        /// Can only be set from inside this class. The lost-sync stop call reads
        /// NewInspectionZonesLanes through it, so it must be assigned before such a call runs.
        /// </summary>
        public static TubeScanMain Instance { get; private set; } = null;

        /// <summary>
        /// Created during type initialization, so it captures whatever synchronization context is
        /// current on the thread that first touches this class.
        /// </summary>
        private static AsyncOperation asyncOp = AsyncOperationManager.CreateOperation(null);
        private static Logger log = LogManager.GetCurrentClassLogger();

        #region All event messages from tubescan to lasecon or vice-versa.

        /// <summary>
        /// The reply holds, in this order: the lane count from the roll settings as uint, the
        /// length of the configured lane array as int, then left_pos, width and enabled for each
        /// array entry, and a closing uint. The reader must consume the fields in exactly this
        /// order. The two counts come from different sources and are written separately.
        /// </summary>
        private static Stream ConfigServer_GetLaneInfoEvt()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            bw.Write((uint)m_RollSettings.NumberOfLanes);

            // All structures of all lanes.
            bw.Write(Brilato.Core.GD.Settings.Lanes.Length);
            // An empty lane array writes a count of zero and no lane records, and goes straight to
            // the closing value.
            for (int i = 0; i < Brilato.Core.GD.Settings.Lanes.Length; i++)
            {
                bw.Write(Brilato.Core.GD.Settings.Lanes[i].left_pos);
                bw.Write(Brilato.Core.GD.Settings.Lanes[i].width);
                bw.Write(Brilato.Core.GD.Settings.Lanes[i].enabled);
            }

            // Fixed trailing value, written after the lane records.
            bw.Write((uint)11);

            return ms;
        }
        /// <summary>
        /// The reply holds four ints: the constants 1000 and 4, then the maximum defect storage
        /// entries per roll and the images per lane, both cast to int from the roll settings.
        /// </summary>
        private static Stream ConfigServer_GetStaticSizesEvt()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            bw.Write((int)1000);
            bw.Write((int)4);
            bw.Write((int)(m_RollSettings.MaxDefectStorageEntriesPerRoll));
            bw.Write((int)m_RollSettings.ImagesPerLane);

            return ms;
        }

        /// <summary>
        /// Writes, in a fixed order, the production state, license serial number, lane count, last
        /// operator, the current roll ticket fields, the job directory and the two counters.
        /// BinaryWriter writes the string fields as length-prefixed strings.
        /// </summary>
        private static Stream JobServer_GetAllJobDataEvt()
        {
            MemoryStream ms = new MemoryStream();
            // leaveOpen is true, so disposing the writer at the end of the block flushes it
            // without closing the MemoryStream that is returned.
            using (var bw = new BinaryWriter(ms, Encoding.Default, true))
            {
                List<string> operators = Brilato.Core.GD.SystemSettings.RecentOperators;
                // The most recent operator is the first list entry. A null or empty list sends an
                // empty string instead.
                string lastOperatorID = operators != null && operators.Count>0 ? Brilato.Core.GD.SystemSettings.RecentOperators.ElementAtOrDefault<string>(0) : string.Empty;

                // The production state id is sent as its int value.
                bw.Write((int)(GD.Production.State.Current.Id));
                bw.Write(s_licenseService.LicenseSystemSN);
                // Written with the width of its declared type, unlike the uint cast used for the
                // same value in the lane-info reply.
                bw.Write(m_RollSettings.NumberOfLanes);
                bw.Write(lastOperatorID);

                var currentRollTicket = GD.Production.CurrentRollTicket;
                bw.Write(currentRollTicket.RollID);
                bw.Write(currentRollTicket.AbsoluteDirectory);
                bw.Write(currentRollTicket.RollUniqueID);
                bw.Write(currentRollTicket.ArticleID);
                bw.Write(GD.Production.CurrentJobDirectory);
                bw.Write(currentRollTicket.RollNumber);
                // Both counters start at zero and are then taken either from the order management
                // or from the roll counter service.
                int netCounter = 0;
                int differenceCounter = 0;
                // When the current order position has a roll counter, the net count is its netto
                // repeat count and the difference is inspection total minus netto. For example,
                // 120 total and 100 netto give 100 and 20.
                var currentRollCounter = GD.Production.OrderManagement.Current.CurrentPosition.CurrentRollCounter;
                if (currentRollCounter != null)
                {
                  netCounter = (int)currentRollCounter.NettoRepeatCounter;
                  differenceCounter = (int)(currentRollCounter.InspectionTotalRepeatCounter - currentRollCounter.NettoRepeatCounter);
                }
                else
                {
                  // Without a position roll counter, the net count comes from the roll counter
                  // service. The difference is its defective repeat count, filtered by the roll
                  // ticket's not-inspected flag and the counter filter from the roll counter
                  // settings.
                  var webRollCounter = ServiceRegistry.ServiceExtensions.Services[ServiceType.RollCounterRead] as IRollCounterReadService;
                  var rollCounterSettings = ServiceRegistry.ServiceExtensions.Settings[SettingsType.RollCounter] as IRollCounterSettings;
                  netCounter = webRollCounter.RepeatCount;
                  differenceCounter = webRollCounter.GetDefectiveRepeatCount(currentRollTicket.CountNotInsepctedAsBad, rollCounterSettings.TubeScanCounterFilter, netCounter);
                }
                bw.Write(netCounter);
                bw.Write(differenceCounter);
            }

            return ms;
        }

        /// <summary>
        /// ReadStart runs before ReadObject on the same reader, and the object is read into
        /// WebNetCountersSupport.CommunicationInstance. Disposing the BinaryReader also closes the
        /// stream handed in by the caller.
        /// </summary>
        private static void WorkflowServer_UpdateNetCountersEvt(Stream data)
        {
            using (var br = new BinaryReader(data))
            {
                typeIO.ReadStart(br);
                typeIO.ReadObject<WebNetCountersSupport>(br, WebNetCountersSupport.CommunicationInstance);
            }
        }

        /// <summary>
        /// Fills every out value from the current production state and the roll counter service.
        /// The repeat and image totals are read first because the repeat total is passed to each
        /// good and defective getter.
        /// </summary>
        private static void DefectsData_ReadAllMachineCounters(out bool machineStopped, out ProductionStateId aCurrentProductionState, out int aRepeatCounterTotal, out int aLabelCounterTotal, out int aGoodLabelCounterTotal, out int aDefectiveLabelCounterTotal, out int aGoodRepeatCounterTotal, out int aDefectiveRepeatCounterTotal)
        {
            aCurrentProductionState = GD.Production.State.Current.Id;

            var rollCounter = ServiceRegistry.ServiceExtensions.Services[ServiceType.RollCounterRead] as IRollCounterReadService;
            aRepeatCounterTotal = rollCounter.RepeatCount;
            aLabelCounterTotal = rollCounter.ImageCount;

            // All four good and defective counts use the same not-inspected flag and counter
            // filter, read once here, so the four counts agree with each other within one call.
            var rollCounterSettings = ServiceRegistry.ServiceExtensions.Settings[SettingsType.RollCounter] as IRollCounterSettings;
            bool countNotInspectedAsDefect = rollCounterSettings.CountNotInspectedAsDefect;
            LaneDefectSize counterFilter = rollCounterSettings.TubeScanCounterFilter;

            aGoodLabelCounterTotal = rollCounter.GetGoodImageCount(countNotInspectedAsDefect, counterFilter, aRepeatCounterTotal);
            aDefectiveLabelCounterTotal = rollCounter.GetDefectiveImageCount(countNotInspectedAsDefect, counterFilter, aRepeatCounterTotal);
            aGoodRepeatCounterTotal = rollCounter.GetGoodRepeatCount(countNotInspectedAsDefect, counterFilter, aRepeatCounterTotal);
            aDefectiveRepeatCounterTotal = rollCounter.GetDefectiveRepeatCount(countNotInspectedAsDefect, counterFilter, aRepeatCounterTotal);

            // The machine stop state is read last, after the counters.
            machineStopped = GD.Production.MachineStopped;
        }
        #endregion

        //---------------------------------------------------------------------

        #region class nqDataProcessingClass

        private class nqDataProcessingClass : IDisposable
        {
            /// <summary>
            /// Static, so every instance and thread of this class shares one set of blob filters.
            /// It stays null until the first boundary-change task.
            /// </summary>
            static BlobFilters m_blobFilters;
            private bool disposed = false;
            /// <summary>
            /// Volatile, so the worker loop sees the flag when another thread sets it.
            /// </summary>
            private volatile bool finishDataProcessing = false;
            private volatile TubeScanMain mTubeScanMain;
            /// <summary>
            /// Resolved once per instance at construction. It is used only for the repeat index in
            /// the log messages of the two catch blocks.
            /// </summary>
            private IRollCounterReadService m_RollCounter = ServiceRegistry.ServiceExtensions.Services[ServiceType.RollCounterRead] as IRollCounterReadService;

            //---------------------------------------------------------------------

            public nqDataProcessingClass(TubeScanMain aTubeScanMain)
            {
                mTubeScanMain = aTubeScanMain;
            }

            //---------------------------------------------------------------------

            internal void FinishDataProcessing()
            {
                // The flag alone does not wake a worker blocked on the queue, so a break task is
                // queued too. The worker then leaves the foreach, sees the flag and exits.
                finishDataProcessing = true;
                SequentialTasks.ConcurrentTasks.Add(new BreakTask());
            }

            //---------------------------------------------------------------------

            [STAThread, HandleProcessCorruptedStateExceptions]
            internal void DataProcessingThread(int aThreadId)
            {
                // While paused, the loop sleeps 250 ms and polls again; otherwise it blocks on the
                // shared queue and handles each task by type. Every break inside the foreach
                // leaves only the consuming enumeration and returns to the outer loop, where the
                // pause and finish flags are checked again. The pause request is therefore not
                // rechecked while tasks keep arriving without a break.
                int threadId = aThreadId;
                log.Info("New data processing thread with sequency ID {0} is started.", threadId);
                long iteration = 0;
                SequentialTask currentSequentialTask = null;
                try
                {
                    bool inspectionStarted = false;
                    while (!finishDataProcessing)
                    {
                        // The state flag follows the request flag at the top of each pass of the
                        // outer loop.
                        GD.Production.NormalDataProcessingPaused = GD.Production.PauseNormalDataProcessing;
                        if (GD.Production.NormalDataProcessingPaused)
                        {
                            Thread.Sleep(250); // Prevent racing loops if paused.
                        }
                        else
                        {
                            // GetConsumingEnumerable removes each task from the queue and blocks
                            // while the queue is empty.
                            foreach (var seqTask in SequentialTasks.ConcurrentTasks.GetConsumingEnumerable())
                            {
                                iteration++;
                                // Kept so the catch blocks can log the task that was being handled
                                // when an exception occurred.
                                currentSequentialTask = seqTask; // Don't delete!

                                if (finishDataProcessing) { break; }
                                if (seqTask != null)
                                {
                                    // Shutdown the worker thread on termination.
                                    if (seqTask.TaskType == SequentialTaskType.Break)
                                    {
                                        break;
                                    }

                                    // Update the blob filters if lane boundaries changed. The read does not require protection!
                                    else if (seqTask.TaskType == SequentialTaskType.BoundaryChange)
                                    {
                                        // The first boundary change creates the filters from the
                                        // total stripe width and the maximum repeat height in
                                        // lines. Later boundary changes resize the existing
                                        // filters.
                                        if (m_blobFilters == null)
                                        {
                                            m_blobFilters = new BlobFilters(GD.Settings.StripeWidthTotal, GD.Settings.MaxCameraRepeatHeight_lines);
                                        }
                                        else
                                        {
                                            m_blobFilters.UpdateBlobFilters(GD.Settings.StripeWidthTotal, GD.Settings.MaxCameraRepeatHeight_lines);
                                        }
                                    }
                                    else if (seqTask.TaskType == SequentialTaskType.SpecialShowLastDefaultLiveView)
                                    {
                                        mTubeScanMain.specialShowLastDefaultLiveView();
                                    }
                                    else
                                    {
                                        // Every task type from here on needs the filters. If no
                                        // boundary change came first, this throws, and the general
                                        // catch below logs it and shuts the program down.
                                        if (m_blobFilters?.Filters != null)
                                        {
                                            FillAllBlobFilters(m_blobFilters.Filters);
                                        }
                                        else
                                        {
                                            throw new InvalidProgramException("Blob filter is not created.");
                                        }

                                        if (seqTask.TaskType == SequentialTaskType.NormalInspection ||
                                            seqTask.TaskType == SequentialTaskType.InspectionStart)
                                        {
                                            // An InspectionStart shows the defect queue only if
                                            // inspection has not already started. It then leaves
                                            // the enumeration either way.
                                            if (seqTask.TaskType == SequentialTaskType.InspectionStart)
                                            {
                                                if (inspectionStarted)
                                                {
                                                    break;
                                                }
                                                else
                                                {
                                                    mTubeScanMain._inv_ShowDefectQueue(GD.Production.InspectionEnabled);
                                                    inspectionStarted = true;
                                                    break;
                                                }
                                            }
                                            else /* Normal */
                                            {
                                                // The first normal inspection after a start hides
                                                // the defect queue again and clears the flag.
                                                if (inspectionStarted)
                                                {
                                                    mTubeScanMain._inv_HideDefectQueue();
                                                    inspectionStarted = false;
                                                }
                                                // Stopwatch timestamps are raw ticks; only their
                                                // difference is registered as the stripe processing
                                                // time.
                                                long start = System.Diagnostics.Stopwatch.GetTimestamp();
                                                // With the lockless ring buffer enabled and items
                                                // waiting, the stripe data come from the first
                                                // buffer item, not from the task, which then only
                                                // triggers the step. Otherwise the task itself is
                                                // cast and its fields are used.
                                                if (GD.SystemSettings.LocklessRingBuffer && GD.Vision.StripeData.DefaultReader.Count > 0)
                                                {
                                                    var nit = new NormalInspectionTask(GD.Vision.StripeData.DefaultReader.ReadItems().First());
                                                    // The maximum correction lines are passed doubled;
                                                    // for example, 8 becomes 16.
                                                    mTubeScanMain.processNewStripes(nit.AcquiredLines, m_blobFilters.Filters, nit.AccumulatedLines,
                                                                        nit.MaxCorrectionLines * 2, nit.MasterCorrectionLines, nit.Error);
                                                }
                                                else
                                                {
                                                    var nit = seqTask as NormalInspectionTask;
                                                    mTubeScanMain.processNewStripes(nit.AcquiredLines, m_blobFilters.Filters, nit.AccumulatedLines,
                                                                        nit.MaxCorrectionLines * 2, nit.MasterCorrectionLines, nit.Error);
                                                }
                                                long end = System.Diagnostics.Stopwatch.GetTimestamp();
                                                GD.Statistic.RegisterProcessNewStripesTime(end - start);
                                            }
                                        }
                                        else if (seqTask.TaskType == SequentialTaskType.SpecialDefectFromDefectQueue)
                                        {
                                            var from_deq = seqTask as SpecialFromDefectQueueTask;
                                            mTubeScanMain.specialProcessDefectQueueBuffer(from_deq.DataLinePrev, from_deq.RegXPrev,
                                                                                from_deq.DataLine, from_deq.RegX, from_deq.RegY, from_deq.RegQuality,
                                                                                m_blobFilters.Filters, from_deq.RepeatID, from_deq.IsSkippable, from_deq.Teach, from_deq.TargetReached);
                                        }
                                        else if (seqTask.TaskType == SequentialTaskType.ShowDefectImage)
                                        {
                                            var showDefect = seqTask as ShowDefectImageTask;
                                            // The defect image is shown only when the strobe
                                            // window exists; otherwise the task is dropped.
                                            if (mTubeScanMain.strobeWindowWPF != null)
                                            {
                                                mTubeScanMain.strobeWindowWPF.SetStrobeWindowZoom(showDefect.MinDefectRectangle);
                                                mTubeScanMain.ShowDefectImage(showDefect);
                                            }
                                        }
                                        else if (seqTask.TaskType == SequentialTaskType.SpecialRollmapDefectContinuation)
                                        {
                                            mTubeScanMain.specialProcessFromRollMapContinue();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (ThreadAbortException tae)
                {
                    // An abort is only logged. The thread then ends without requesting the
                    // emergency exit.
                    log.Warn(tae, "DataProcessingThread was aborted at message {0} and task type {1} within repeat {2}", iteration, currentSequentialTask, m_RollCounter.RepeatIndex);
                }
                catch (Exception ex)
                {
                    log.Error(ex, "Crash in {2} during prosessing at message {0} and task type {1} within repeat {3}", iteration, currentSequentialTask, Thread.CurrentThread.Name, m_RollCounter.RepeatIndex);
                    // Any other exception ends the loop. The emergency exit is posted to the
                    // synchronization context that is current at this point instead of running on
                    // the worker thread.
                    SynchronizationContext.Current.Post((state) =>
                    {
                        mTubeScanMain.EmergencyExitProgram();
                    }, null);
                }

            }

            //---------------------------------------------------------------------

            public void Dispose()
            {
                // Suppresses finalization after marking the instance disposed.
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            //---------------------------------------------------------------------

            protected virtual void Dispose(bool disposing)
            {
                // Only records the disposed state; repeated calls do nothing more.
                if (!this.disposed)
                {
                    this.disposed = true;
                }
            }
            //---------------------------------------------------------------------
        }

        #endregion class nqDataProcessingClass

        #region Logging
        /// <summary>
        /// A separate named logger for timing entries.
        /// </summary>
        private static Logger fiTimingsLogger = LogManager.GetLogger("FITimingsLogger");
        /// <summary>
        /// German culture, which formats numbers with a comma as the decimal separator.
        /// </summary>
        private static CultureInfo fiTimingsLogCulture = System.Globalization.CultureInfo.CreateSpecificCulture("de");
        #endregion

        #region EmergencyErrorHandler
        /// <summary>
        /// This is a struct, so Start and Stop change only the variable they are called on. A copy
        /// taken from a field or a collection does not carry the started state back.
        /// </summary>
        private struct EmergencyErrorHandler
        {
            /// <summary>
            /// Copy of the state when loss of camera data has been detected.
            /// </summary>
            private EmergencyError err;

            /// <summary>
            /// Loss of sync detection started (true) and not ended yet (false)
            /// </summary>
            private bool Started;

            /// <summary>
            /// Repeatcounter at start of the loss of sync state.
            /// </summary>
            private int RepeatCountStart;

            /// <summary>
            /// Start detection of loss of sync state.
            /// Loss of sync grade critical and machine is running. Save current situation as a reference for the next repeat.
            /// Called for any event with resume in grade &lt; critical (no warning...) or speed == 0.
            /// </summary>
            /// <param name="input"></param>
            public void Start(EmergencyError input, int repeatCounter)
            {
                // An inactive input leaves the existing state untouched. An active input while
                // already started overwrites the saved error and the start repeat.
                if (input.Active)
                {
                    err = input;
                    Started = true;
                    RepeatCountStart = repeatCounter;
                }
            }
            /// <summary>
            /// One more repeat has recognized. If loss of sync has started, then evaluate the situation.
            /// </summary>
            /// <param name="input"></param>
            public void Stop(int repeatCounter)
            {
                // Does nothing unless Start recorded an active error. It clears the flag first, so
                // a second call is a no-op.
                if (Started)
                {
                    Started = false;
                    // The elapsed time since the error's own start, multiplied by the saved speed,
                    // gives the length that was not inspected. The repeat count is that length in
                    // mm divided by the repeat height, rounded up. Example: 2 m/s for 1.5 s gives
                    // 3 m, and 3000 mm over 250 mm repeats gives 12.
                    TimeSpan activity = System.DateTime.Now.Subtract(err.Start);
                    double meters = err.CurrentSpeed_MperS * activity.TotalSeconds;
                    int repeatsDuringLostSync = (int)Math.Ceiling((1000.0 * meters) / GD.Settings.PhysicalRepeatHeight_mm);

                    log.Warn("Resynchronized after EmergencyError from repeat {0} at repeat {1} after {2}ms: not inspected: {3:0.00}m or {4} repeats",
                            RepeatCountStart, repeatCounter, (int)activity.TotalMilliseconds, meters, repeatsDuringLostSync);

                    // #18198, Lost sync length was displayed as zero, because it was not counted/signaled to tubereport.
                    GD.Production.CurrentRollTicket.LostMeters += meters;

                    // #18208 TubeScanCounter Difference Counter is higher than Difference Counter in TubeReport and Webservices
                    LANEstruc[] sl = Instance.NewInspectionZonesLanes;
                    // The service registered under RollCounterRead is used here only if it also
                    // implements the write interface, and only when inspection zone lanes exist.
                    if (ServiceRegistry.ServiceExtensions.Services[ServiceType.RollCounterRead] is IRollCounterWriteService rollCounter && sl != null)
                    {
                        if (ServiceRegistry.ServiceExtensions.Services[ServiceType.DefectFile] is DefectFileService defectFileService)
                        {
                            // Each added repeat marks the lanes that are enabled in the current
                            // inspection zones.
                            bool[] inspectLanes = sl.Select(lane => lane.enabled).ToArray();
                            // The loop starts at 1, so it adds one repeat fewer than computed: 12
                            // computed repeats add 11 not-inspected repeats, and a count of 0 or 1
                            // adds none. Each added repeat also advances the defect file live
                            // position.
                            for (int i = 1; i < repeatsDuringLostSync; i++)
                            {
                                rollCounter.AddNotInspectedRepeat(inspectLanes);
                                defectFileService.LivePositionIncrementToMaximum();
                            }
                        }
                    }

                    if (ServiceRegistry.ServiceExtensions.Services[ServiceType.DefectFile] is DefectFileService df)
                    {
                        // The bookmark sits at the repeat where sync returned. It carries the
                        // saved error and the repeat height, so the lost length can be derived
                        // from it.
                        var bm = CustomizableBookmarkFactory.Create(CustomizableBookmarkType.CameraError, repeatCounter) as BookmarkCameraError;
                        bm.ErrorData = err;
                        bm.RepeatHeight_mm = GD.Settings.PhysicalRepeatHeight_mm;
                        df.AddBookmark(bm);
                    }
                }
            }
        }
        #endregion EmergencyErrorHandler

        /// <summary>
        /// Win32 message id for the query-end-session notification.
        /// </summary>
        private static int WM_QUERYENDSESSION = 0x11;

        //---------------------------------------------------------------------

        public static event Action ReferenceImageUpdated = () => { };

        //---------------------------------------------------------------------

        private void ch()
        {
            // Only forwards to UpdateAveragingOverlay.
            UpdateAveragingOverlay();
        }

        //---------------------------------------------------------------------

        /// <summary>
        /// Have a unique message number for the messages sent to possible previous instances
        /// </summary>
        private static readonly uint WM_MY_TUBESCANCLOSE = User32.RegisterWindowMessage("WM_MY_TUBESCANCLOSE");

        //---------------------------------------------------------------------

        private static Color innerColor = Color.FromArgb(100, Color.LightCyan);
        /// <summary>
        /// The alpha is 12 of 255, so the fill is almost transparent.
        /// </summary>
        private static Brush innerBrush = new SolidBrush(Color.FromArgb(12, Color.SteelBlue));
        /// <summary>
        /// Fixed message ids for the workflow editor requests, this one to activate the main window
        /// and the next one to shut down the process.
        /// </summary>
        private static uint workflowEditorIdActivateMainWindow = 1280;
        private static uint workflowEditorIdProcessShutdown = 1281;

        /// <summary>
        /// Singleton instance of the binary type IO instance used for processing the parameters of each
        /// command and action.
        /// </summary>
        private static readonly BinaryTypeIO typeIO = new BinaryTypeIO(nqRegisterKnownBinaryTubeScanTypes.Instance);

        /// <summary>
        /// Callback signatures that take a single blob filter.
        /// </summary>
        private delegate void AttachBlobFilter(nqBlobFilter aBlobFilter);

        private delegate void DetachBlobFilter(nqBlobFilter aBlobFilter);

        /// <summary>
        /// Invalid is the first member, so a field of this type defaults to it.
        /// </summary>
        private enum StrobeWindowImageSource
        {
            Invalid,
            LiveImage,
            DefectQueue,
            RollmapDefect,
        }

        /// <summary>
        /// Special data class for flat button formatting.
        /// </summary>
        protected class MyFlatButtonAppearance
        {
            /// <summary>
            /// Gets or sets back color of the flat button.
            /// </summary>
            public Color BackColor { get; set; }

            /// <summary>
            /// Gets or sets border color of the flat button.
            /// </summary>
            public Color BorderColor { get; set; }

            /// <summary>
            /// Gets or sets border size of the flat button.
            /// </summary>
            public int BorderSize { get; set; }
        }

        /// <summary>
        /// Flat button view state for the defect count button.
        /// </summary>
        private enum WorkflowNetCounterButtonViewState
        {
            /// <summary>
            /// Only ShowDifferenceCount and ShowNetCounter have an entry in the transition and
            /// appearance maps, and they toggle into each other.
            /// </summary>
            ShowDifferenceCount = 0,
            ShowNetCounter,
            /// <summary>
            /// Nothing and NotShown have no map entry, so looking them up with the dictionary
            /// indexer throws KeyNotFoundException and must be checked first.
            /// </summary>
            Nothing,
            NotShown
        }

        /// <summary>
        /// Defines the action to perform on a defect count button click.
        /// </summary>
        private enum DefectCountButtonClickAction
        {
            /// <summary>
            /// Activate defect info display.
            /// </summary>
            Activate = 0,

            /// <summary>
            /// Deactivate defect info display.
            /// </summary>
            Deactivate,

            /// <summary>
            /// No action.
            /// </summary>
            Nothing
        }

        /// <summary>
        /// The next state we want to go to if defect counter button is clicked.
        /// </summary>
        private static Dictionary<WorkflowNetCounterButtonViewState, WorkflowNetCounterButtonViewState>
            workflowNetCounterButtonViewStateTransitions = new Dictionary<WorkflowNetCounterButtonViewState, WorkflowNetCounterButtonViewState>
        {
            { WorkflowNetCounterButtonViewState.ShowDifferenceCount, WorkflowNetCounterButtonViewState.ShowNetCounter },
            { WorkflowNetCounterButtonViewState.ShowNetCounter, WorkflowNetCounterButtonViewState.ShowDifferenceCount },
        };

        /// <summary>
        /// Button appearance for individual counter view states.
        /// </summary>
        private static Dictionary<WorkflowNetCounterButtonViewState, MyFlatButtonAppearance>
            workflowNetCounterButtonViewStateAppearances = new Dictionary<WorkflowNetCounterButtonViewState, MyFlatButtonAppearance>
        {
            {
                WorkflowNetCounterButtonViewState.ShowDifferenceCount,
                new MyFlatButtonAppearance
                {
                    BackColor = System.Drawing.Color.LightSteelBlue,
                    BorderColor = System.Drawing.Color.Blue,
                    BorderSize = 1
                }
            },
            {
                WorkflowNetCounterButtonViewState.ShowNetCounter,
                new MyFlatButtonAppearance
                {
                    BackColor = System.Drawing.Color.LightGoldenrodYellow,
                    BorderColor = System.Drawing.Color.Blue,
                    BorderSize = 1
                }
            },
        };

        /// <summary>
        /// Looked up from the registry on each access, not cached. The as cast gives null when the
        /// registered settings do not implement IRollSettings.
        /// </summary>
        private static TubeContracts.Configuration.IRollSettings m_RollSettings { get { return ServiceRegistry.ServiceExtensions.Settings[SettingsType.RollSettings] as TubeContracts.Configuration.IRollSettings; } }
        /// <summary>
        /// The same per-access lookup, here for the defect file service, giving null when the
        /// registered service is not a DefectFileService.
        /// </summary>
        private static DefectFileService s_DefectFileService { get { return ServiceRegistry.ServiceExtensions.Services[ServiceType.DefectFile] as DefectFileService; } }
    }
}
