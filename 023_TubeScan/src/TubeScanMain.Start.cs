/*
 * Builds the main form and runs its lifetime. The constructor takes services and settings from the
 * ServiceExtensions registries, wires the report results and creates the helper windows and zoom
 * tools. Load reloads the global data, attaches all handlers and runs InitializeAfterGDLoad. Only
 * if that succeeds does it start the order storage and open the service hosts, and a failed start
 * closes the form without shutting the system down. Closing takes two passes: the first cancels
 * and ends the system threads on a worker thread, the second goes through. FormClosed then closes
 * the hosts and the command server.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.Windows.Forms;
using AuxiliaryFunctions.Extensions;
using Brilato.Core;
using Brilato.Core.SystemSettings;
using Brilato.Core.SystemSettings.QLink;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.TelnetCommandServer;
using JalbeNix.Utils;
using RemotableObjects.WcfService;
using RemotableObjects.WcfService.Implementation;
using RemotableObjects.WcfService.Interface;
using RemoteCore.WCF.ClientServer;
using RemoteCore.WCF.Configuration;
using TubeContracts.Configuration;
using TubeHardware;
using TubeResources;
using TubeLog;
using TubeSystem;
using TubeSystem.StateManager.Production;

namespace TubeScan
{
    /// <summary>
    /// The main window's start and end: the constructor, the lifecycle handlers the Designer wires,
    /// the service hosts for the workflow editor and the remote requests.
    /// </summary>
    public partial class TubeScanMain : Form, nqIHardwareInfo, TubeForms.ITSDebug
    {
        public TubeScanMain()
        {
            InitializeComponent();
            // Set before the rest of the setup and set back to null in FormClosed.
            Instance = this;

            // Each lookup uses as, so a missing service or one of another type gives null.
            // m_PdfReportService is used just below without a check, so it must be registered.
            m_RollCounter = ServiceExtensions.Services[ServiceType.RollCounter] as IRollCounterWriteService;
            m_PdfReportService = ServiceExtensions.Services[ServiceType.PdfReport] as IPdfReportService;
            m_distortion = ServiceExtensions.Services[ServiceType.Distortion] as IDistortionService;
            m_DefectFileService = ServiceExtensions.Services[ServiceType.DefectFile] as TubeRecorder.DefectFileService;
            m_statusMessageService = ServiceExtensions.Services[ServiceType.StatusMessage] as IStatusMessageService;
            m_WasteRemovalService = ServiceExtensions.Services[ServiceType.WasteRemovalDetection] as IWasteRemovalDetection;
            // The same service and, below, the same IO settings are also kept in a second member.
            wasteRemovalService = m_WasteRemovalService;
            m_QLinkConfig = ServiceExtensions.Settings[SettingsType.QLinkConfiguration] as QLinkConfiguration;
            m_InspectionSettings = ServiceExtensions.Settings[SettingsType.Inspection] as IInspectionSettings;
            m_IDistanceMonitoringConfiguration = ServiceExtensions.Settings[SettingsType.DistanceMonitoring] as IDistanceMonitoringSettings;
            m_DefectViewSettings = ServiceExtensions.Settings[SettingsType.DefectViewEnhancement] as IDefectViewEnhancementSettings;
            m_IOControlSettings = ServiceExtensions.Settings[SettingsType.IOControl] as IIOControlSettings;
            IOControlSettings = m_IOControlSettings;
            m_PdfReportSettings = ServiceExtensions.Settings[SettingsType.PdfReport] as IPdfReportSettings;
            m_RollCounterSettings = ServiceExtensions.Settings[SettingsType.RollCounter] as IRollCounterSettings;
            m_RollMapSettings = ServiceExtensions.Settings[SettingsType.RollMapExtended] as IRollMapExtendedSettings;
            m_placementSettings = ServiceExtensions.Settings[SettingsType.Placement] as IPlacementSettings;
            PdfComparisonSettings = ServiceExtensions.Settings[SettingsType.PdfComparison] as PdfComparisonConfiguration;

            // The report service raises its results off the UI thread; the handlers open windows.
            m_PdfReportService.ReportGenerationSuccessdAsync += (Action<string>)(Invoker<string>)new Action<string>(OnPdfReportGenerationSuccess);
            m_PdfReportService.ReportGenerationFailedAsync += (Action<Exception>)(Invoker<Exception>)new Action<Exception>(OnPdfReportGenerationFailed);

            // All helper windows are created once here and reused for the whole lifetime of the
            // form.
            exitWindow = new ExitWindow();
            exitWindow.CloseProgram += exitWindow_CloseProgram;
            liveAverageWindowWPF = new LiveAverageWindowWPF();
            defectWindowWPF = new DefectWindowWPF();
            traversingCameraWindowWPF = new TraversingCameraWindowWPF();
            traversingCameraWindowWPF.Closed += traversingCameraWindowWPF_Closed;
            traversingCameraControlWindow = new TraversingCameraControlWindow();
            laneZoomTool = new LaneZoomTool(ServiceExtensions.Settings[SettingsType.LaneZoomTool] as ILaneZoomToolConfiguration, OnLaneSeparatorPositionChangedByZoomWindow);
            registrationZoneZoomTool = new RegistrationZoneZoomTool(ServiceExtensions.Settings[SettingsType.RegistrationZoomTool] as IRegistrationZoneZoomToolConfiguration, OnRegistrationZoneLocationChangedByZoomWindow);
            // The lambdas read the camera errors each time they run. The ?. gives null while
            // mEyeThreadClassObject is unset.
            stripeCameraErrors = new nqCameraErrorsForm("Stripe camera errors", () => mEyeThreadClassObject?.CameraErrors.StripeCameras);
            traversingCameraErrors = new nqCameraErrorsForm("Traversing camera errors", () => mEyeThreadClassObject?.CameraErrors.TraversingCamera);
            // System-wide CPU load, taken from the _Total instance of the Processor category.
            performanceCounterCpuUsage = new PerformanceCounter("Processor", "% Processor Time", "_Total");

            GenerateLaneSizeButtons();
            GenerateDefectCountButtons();
            InitializeInspection();
        }

        #region nqIHardwareInfo: what the IO controller last set for the traversing camera
        /// <summary>
        /// The mm values are worked out by the camera thread from the encoder resolution in the
        /// system settings, while the pulse values are read as they are. All of them need
        /// mEyeThreadClassObject to be set.
        /// </summary>
        public double CurrentDistanceBetweenImages_mm => mEyeThreadClassObject.CurrentDistanceBetweenImages_mm(GD.SystemSettings.TraversingCamera_EncoderResolution_mm);

        public double CurrentCurrentTriggerOffset_mm => mEyeThreadClassObject.CurrentCurrentTriggerOffset_mm(GD.SystemSettings.TraversingCamera_EncoderResolution_mm);

        public ushort CurrentDistanceBetweenImages_EncoderPulses => mEyeThreadClassObject.CurrentDistanceBetweenImages_EncoderPulses;

        public ushort CurrentTriggerOffset_EncoderPulses => mEyeThreadClassObject.CurrentTriggerOffset_EncoderPulses;

        public ushort CurrentSpecialModes => mEyeThreadClassObject.CurrentSpecialModes;

        public void SendSpecialModes(bool isHardwareFullResolutionMode)
        {
            mEyeThreadClassObject.SendSpecialModes(isHardwareFullResolutionMode);
        }
        #endregion

        #region Lifecycle
        /// <summary>
        /// Brings up the global data of the configuration folder and starts the system. Without a
        /// valid licence InitializeAfterGDLoad throws NO_VALID_LICENSE_FOUND; the start ends there
        /// and the window closes.
        /// </summary>
        private void TubeScanMain_Load(object sender, EventArgs e)
        {
            SetPrimaryMonitorFormSize(this);
            // Passes the width of the reference picture box. The job-load event below is raised
            // before the handlers are attached.
            GD.ReInitFromDirectory(nqDirectory.pathNycamConfig, nqDirectory.noJob_subdir, true, true, pictureBox_ReferenceImage.Width, false);
            GD.SystemProvider.RaiseLoadJobEvent(nqDirectory.pathNycamConfig, nqDirectory.noJob_subdir);
            AttachToEvents();
            AttachServiceUIHandler();
            AttachRemoteHandlers();
            AttachStateHandlers();
            // Only InitializeAfterGDLoad is guarded, so the handlers attached above stay attached
            // when it fails.
            try
            {
                InitializeAfterGDLoad();
            }
            catch (Exception ex)
            {
                log.Error(ex, "TubeScan start failed.");
                nqLogMessageBox.ShowException(ex, "TubeScan start failed.");
                // With shouldOnlyClose set, FormClosing lets the close through without the thread
                // teardown. BeginInvoke runs Close only after Load has returned.
                ShouldShutdownSystem = false;
                shouldOnlyClose = true;
                BeginInvoke(new Action(Close));
                return;
            }
            // The order storage is woken up (it is shut down at exit, exitWindow_CloseProgram); its
            // addresses, which the settings window shows, are read in the background.
            QLinkManager.Instance.StartQLinkNAS();
            // Runs on the thread pool, so Load does not wait for the addresses.
            System.Threading.Tasks.Task.Run(() => QLinkManager.Instance.ReadAddressInfo());
            // Reached only after a successful start, so a failed start opens no hosts.
            OpenServiceHosts();
        }

        private void TubeScanMain_Shown(object sender, EventArgs e)
        {
            BringToFront();
            Activate();
        }

        /// <summary>
        /// The first close stops the system threads on a thread of their own and cancels; its
        /// continuation closes again with shouldOnlyClose set, and that close goes through.
        /// </summary>
        private void TubeScanMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Reached on the second pass, and after a failed start.
            if (shouldOnlyClose)
            {
                return;
            }
            e.Cancel = true;
            shouldOnlyClose = true;
            log.Info("TubeScan closes ({0}): all threads will be terminated.", e.CloseReason);
            // The GUI timer stops before teardown begins, so it no longer fires while the threads
            // end.
            GuiUpdateTimer.Stop();
            // The thread id passed to the delegate is not used; the continuation,
            // Continuaion_FormClosing, runs once the threads have ended.
            var thread = nqSystemResetThreadFactory.Instance.CreateThread(id => TerminateSystemThreads(), Continuaion_FormClosing);
            thread.Start();
        }

        private void TubeScanMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            // CloseServiceHosts skips any host that was never opened.
            CloseServiceHosts();
            CommandServer.Stop();
            Instance = null;
        }
        #endregion

        #region Remote requests and service hosts
        /// <summary>
        /// The press and rewinder requests (QLink connect, the command server's peers) and the
        /// storage and lane services reach the window through these handlers.
        /// </summary>
        private void AttachRemoteHandlers()
        {
            // Each service is optional: when it is missing, its handlers are simply not attached.
            var connect = ServiceExtensions.Services[ServiceType.QLinkConnectNotification] as IQLinkConnectNotificationService;
            if (connect != null)
            {
                connect.SystemStateRequest += (Action<SystemStates>)(Invoker<SystemStates>)new Action<SystemStates>(OnSystemStateChangeRequested);
                connect.SpliceRequest += (Action)(Invoker)new Action(OnSpliceRequested);
                // Attached directly, so it runs on whichever thread raises the request.
                connect.LoadTemplateRequest += OnLoadTemplateRequest;
                // Control.Invoke blocks the raising thread until the new repeat configuration has
                // been applied on the UI thread.
                connect.RepeatConfigurationChangeRequest += (height, imagesPerLane, offset, webWidth, lanes) => Invoke((Action)(() => OnRepeatConfigurationChangeRequest(height, imagesPerLane, offset, webWidth, lanes)));
            }
            var storage = ServiceExtensions.Services[ServiceType.Storage] as IStorageService;
            if (storage != null)
            {
                storage.SystemLoad += OnSystemLoad;
            }
            var lanes = ServiceExtensions.Services[ServiceType.LaneService] as IMeasuredLanesService;
            if (lanes != null)
            {
                lanes.ReferenceImageRequested += (Action)(Invoker)new Action(LaneService_ReferenceImageRequested);
            }
            GD.SystemProvider.LoadNewJob += (Action)(Invoker)new Action(SystemProvider_LoadNewJob);
            GD.SystemProvider.RefreshReferenceImageEvent += (Action)(Invoker)new Action(SystemProvider_RefreshReferenceImageEvent);
        }

        /// <summary>
        /// The production, machine, settings and window changes the main window follows: its
        /// controls, queues, zones and live view are brought up to date.
        /// </summary>
        private void AttachStateHandlers()
        {
            GD.Production.State.StateChanged += (Action<IProductionState>)(Invoker<IProductionState>)new Action<IProductionState>(ProductionStateManager_StateChanged);
            tsProductionData.MachineStoppedStateChanged += (Action<bool>)(Invoker<bool>)new Action<bool>(Production_MachineStoppedStateChanged);
            GD.SystemProvider.RequestProductionStateChangeEvent += (Action<bool>)(Invoker<bool>)new Action<bool>(OnProductionStateChangeRequest);
            GD.SystemProvider.RepeatLengthChangedEvent += (Action)(Invoker)new Action(OnRepeatLengthChanged);
            GD.SystemProvider.TargetPositionChanged += (Action)(Invoker)new Action(OnTargetPositionChanged);
            GD.SystemProvider.ShowDefectQueueChanged += (Action)(Invoker)new Action(SystemProvider_ShowDefectQueueChanged);
            GD.SystemProvider.LoadNewJobFinished += (Action<bool>)(Invoker<bool>)new Action<bool>(SystemProvider_LoadNewJobFinished);
            GD.SystemProvider.RequestStrobeWindowUpdateEvent += (Action)(Invoker)new Action(SystemProvider_RequestStrobeWindowUpdateEvent);
            // The dialog events are attached directly, without the wrapper the other handlers use.
            GD.SystemProvider.BeforeDialogShownEvent += SystemProvider_BeforeDialogShownEvent;
            GD.SystemProvider.AfterDialogClosedEvent += SystemProvider_AfterDialogClosedEvent;
            // The emergency shortcuts (Ctrl+Shift+A/S/G, CheckKey) ask through GD.Debug.
            GD.Debug.EmergencySaveImagesEvent += Debug_EmergencySaveImages;
            GD.Debug.EmergencyGenerateDefectsEvent += Debug_EmergencyGenerateDefects;
            // The zone, mask and settings windows ask for new min/max images when they close:
            // both they and the inspection zones (the mask) are made anew.
            GD.SystemProvider.InvalidateMinMaxImagesEvent += () =>
            {
                generateMinMaxImages = true;
                OnMaskChanged();
            };
            SystemProvider.Instance.InspectionMethodChangedEvent += (Action)(Invoker)new Action(SetInspectionRunFlags);
            SystemProvider.Instance.MeasurementZoneSettingsChangedEvent += (Action)(Invoker)new Action(SystemProvider_MeasurementZoneSettingsChangedEvent);
            m_RollSettings.PropertyChanged += ((Invoker<object, PropertyChangedEventArgs>)new Action<object, PropertyChangedEventArgs>(OnRollSettingsChanged)).As<PropertyChangedEventHandler>();
            // The roll in production carries the lanes and the repeat of the settings in use.
            m_RollSettings.LanePositionsChanged += () => GD.Production.UpdateRepeatConfig();
            // RepeatLengthChangedEvent now has two handlers, OnRepeatLengthChanged and this one,
            // and both run each time it is raised.
            GD.SystemProvider.RepeatLengthChangedEvent += () => GD.Production.UpdateRepeatConfig();
            if (traversingCameraControlWindow != null)
            {
                // Hiding the control window calls AfterTraversingCameraControlWindowHide; showing
                // it shows the live window.
                traversingCameraControlWindow.VisibleChanged += (sender, e) =>
                {
                    if (!((Form)sender).Visible)
                    {
                        AfterTraversingCameraControlWindowHide();
                    }
                    else
                    {
                        // Its live window comes with it (and goes with it without a second monitor).
                        traversingCameraWindowWPF?.Show();
                    }
                };
            }
        }

        /// <summary>
        /// What runs (GD.Production.Run*): as the job's settings say (the inspection settings
        /// window and the defect count window set them), each extra part only with its licence.
        /// Set at each start and job load; the inspection methods also when they change.
        /// </summary>
        private void SetRunFlags()
        {
            // Because of &&, the snapshot settings are read only when the licence check passes.
            // RunWorkflow is true with either production licence, or with
            // UseProductionWithoutQLink alone.
            SetInspectionRunFlags();
            GD.Production.RunDynamicRollMap = s_licenseService.IsDynamicRollmapEnabled() && ((IRollMapSettings)m_RollMapSettings).UseDynamicRollMap;
            GD.Production.RunSnapshotRecording = s_licenseService.IsLicenseFeatureEnabled(Licenses.SnapshotRecording) && (ServiceExtensions.Settings[SettingsType.SnapshotRecording] as SnapshotRecordingSettings).SnapshotRecordingActivated;
            GD.Production.RunDefectQueue = s_licenseService.IsLicenseFeatureEnabled(Licenses.DefectQueue);
            GD.Production.RunWorkflow = s_licenseService.IsLicenseFeatureEnabled(Licenses.QLinkV2Production) || s_licenseService.IsLicenseFeatureEnabled(Licenses.QlinkV3Production) || m_QLinkConfig.UseProductionWithoutQLink;
            // Uses AllowDefectQueue together with the placement queue setting, not the
            // RunDefectQueue flag set above.
            GD.Production.ShowGraphicalPlacementQueue = GD.Production.AllowDefectQueue && GD.SystemSettings.DefectQueueConfiguration.UsePlacementQueue;
        }

        /// <summary>
        /// The inspection settings window offers only the licensed methods.
        /// </summary>
        private void SetInspectionRunFlags()
        {
            // Copied from the job settings as they stand; licensing is not checked here.
            GD.Production.RunCoarseInspection = GD.Settings.UseCoarseInspection;
            GD.Production.RunFineInspection = GD.Settings.UseFineInspection;
        }

        /// <summary>
        /// Opens the five hosts the workflow editor's online mode reads (WcfServiceEndpoints: one
        /// port or pipe per contract, the workflow host also serving the roll ticket changes).
        /// </summary>
        private void OpenServiceHosts()
        {
            // A delegate, so the services read the roll ticket current at each call and not the
            // one present at opening.
            Func<TubeSystem.Objects.Orders.RollTicket> currentRollTicket = () => GD.Production.CurrentRollTicket;
            var data = new WcfDataService(m_DefectFileService.DefectsData, currentRollTicket);
            data.ReadAllMachineCounters += DefectsData_ReadAllMachineCounters;
            var config = new WcfConfigService();
            config.GetStaticSizesEvt += ConfigServer_GetStaticSizesEvt;
            config.GetLaneInfoEvt += ConfigServer_GetLaneInfoEvt;
            var job = new WcfJobService();
            job.GetAllJobDataEvt += JobServer_GetAllJobDataEvt;
            var workflow = new WcfWorkflowService(currentRollTicket);
            workflow.UpdateNetCountersEvt += WorkflowServer_UpdateNetCountersEvt;

            // Hosts open one after another. If one throws, the hosts before it stay assigned and
            // open, and the later fields stay null.
            dataServiceHost = OpenServiceHost(data, typeof(IWcfDataService));
            fileServiceHost = OpenServiceHost(new WcfFileService(m_DefectFileService), typeof(IWcfFileService));
            configServiceHost = OpenServiceHost(config, typeof(IWcfConfigService));
            jobServiceHost = OpenServiceHost(job, typeof(IWcfJobService));
            workflowServiceHost = OpenServiceHost(workflow, typeof(IWcfWorkflowService), typeof(IWcfRollTicketChangeService));
        }

        private static ServiceHost OpenServiceHost(object service, params Type[] contracts)
        {
            // The given object serves every call of the host as its single instance.
            var host = new ServiceHost(service);
            foreach (Type contract in contracts)
            {
                // One endpoint per contract. The binding, TCP or pipe, comes from
                // WcfSessionConfiguration, and the address from WcfServiceEndpoints for that
                // contract and transport.
                host.AddServiceEndpoint(contract, WcfBindings.Create(WcfSessionConfiguration.DataContractType, WcfSessionConfiguration.UseTcp, WcfSessionConfiguration.TransferMode,
                    WcfSessionConfiguration.TcpSecurityMode, WcfSessionConfiguration.TcpReliableSessionEnabled, WcfSessionConfiguration.PipeSecurityMode),
                    WcfServiceEndpoints.Address(contract, WcfSessionConfiguration.UseTcp));
            }
            host.Open();
            return host;
        }

        private static void CloseServiceHosts()
        {
            // Hosts that were never opened are still null and are skipped.
            foreach (ServiceHost host in new[] { dataServiceHost, fileServiceHost, configServiceHost, jobServiceHost, workflowServiceHost })
            {
                if (host == null)
                {
                    continue;
                }
                // Close may throw CommunicationException or TimeoutException, for example on a
                // faulted channel. Abort then tears the host down at once, and any other exception
                // propagates.
                try
                {
                    host.Close();
                }
                catch (Exception e) when (e is CommunicationException || e is TimeoutException)
                {
                    host.Abort();
                }
            }
            // All fields are cleared, so a second call finds only nulls and does nothing.
            dataServiceHost = fileServiceHost = configServiceHost = jobServiceHost = workflowServiceHost = null;
        }
        #endregion

        #region TubeForms.ITSDebug: the settings window's debug keys and buttons
        /// <summary>
        /// Both debug entries pass the count straight on to the emergency handlers.
        /// </summary>
        void TubeForms.ITSDebug.SaveDebugImages(int count) => Debug_EmergencySaveImages(count);

        void TubeForms.ITSDebug.GenerateDebugDefects(int count) => Debug_EmergencyGenerateDefects(count);
        #endregion
    }
}
