/*
 * Partial settings form that reads its inspection settings and services from the service registry,
 * shows only the tabs that licenses and configuration flags allow, and keeps its controls in step
 * with events raised elsewhere. A static constructor builds the CPU capability strings once per
 * process, and each instance constructor copies them into labels, builds the tab set and
 * subscribes to waste-threshold, reference-image, camera, stripe-settings, clear-label and
 * persistent-settings events. ShowTabPages relies on ClearTabPages to remember the current tab so
 * the selection survives a rebuild. Dialog keys are routed through CheckKey for debug shortcuts,
 * and closing only hides the form so the same instance can be shown again.
 */
using AuxiliaryFunctions;
using AuxiliaryFunctions.CommandLineParser;
using Brilato.Core;
using Brilato.Core.InspectionConfig;
using Brilato.Core.SystemSettings;
using Brilato.Licensing;
using JalbeNix.QLink.UI;
using JalbeNix.QLink.UI.Settings;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.Utils;
using JalbeNix.Vision.Contracts;
using JalbeNix.Vision.Data;
using JalbeNix.Vision.Extensions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Security.Permissions;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using TubeContracts;
using TubeContracts.Configuration;
using TubeContracts.Configuration.Inspection;
using TubeContracts.Enums;
using TubeContracts.Hardware;
using TubeResources;
using TubeUpdate;
using CommandLineParser = AuxiliaryFunctions.CommandLineParser;
using IWriteableCameraDeviceSettings = JalbeNix.Vision.Contracts.ICameraSettings;

namespace TubeForms
{
    public partial class nqSettingsWindow : Form
    {
        #region Fields

        private int[] m_LicenseSort = new int[2];

        /// <summary>
        /// Each event starts with an empty handler, so it can be raised without a null check even
        /// when nobody has subscribed.
        /// </summary>
        public event Action SaveJob = () => { };

        public event Action OpenPdfCalibration = () => { };

        public event Action RefreshHistogramPositionRequest = () => { };

        /// <summary>
        /// These settings objects are looked up once, when the instance is created, and cast with
        /// as, so a field is null if the registry holds a different type under that key.
        /// </summary>
        private readonly LRColorInspectionSettings m_LRColorSettings = ServiceExtensions.Settings[SettingsType.LRColorInspection] as LRColorInspectionSettings;
        private readonly LRDefectInspectionSettings m_LRDefectSettings = ServiceExtensions.Settings[SettingsType.LRDefectInspection] as LRDefectInspectionSettings;
        private readonly LRLightInspectionSettings m_LRLightSettings = ServiceExtensions.Settings[SettingsType.LRLightInspection] as LRLightInspectionSettings;
        private readonly HRColorInspectionSettings m_HRColorSettings = ServiceExtensions.Settings[SettingsType.HRColorInspection] as HRColorInspectionSettings;
        private readonly HRDefectInspectionSettings m_HRDefectSettings = ServiceExtensions.Settings[SettingsType.HRDefectInspection] as HRDefectInspectionSettings;
        private readonly HRLightInspectionSettings m_HRLightSettings = ServiceExtensions.Settings[SettingsType.HRLightInspection] as HRLightInspectionSettings;

        private readonly HRDefectInspectionMatrixSettings m_HRDefectMatrixSettings = ServiceExtensions.Settings[SettingsType.HRDefectInspectionMatrix] as HRDefectInspectionMatrixSettings;
        private readonly HRDefectInspectionSecondarySettings m_HRDefectSecondarySettings = ServiceExtensions.Settings[SettingsType.HRDefectInspectionSecondary] as HRDefectInspectionSecondarySettings;
        private readonly HRDefectInspectionClearLabelSettings m_HRDefectClearLabelSettings = ServiceExtensions.Settings[SettingsType.HRDefectInspectionClearLabel] as HRDefectInspectionClearLabelSettings;
        private readonly ScanModeInspectionSettings m_ScanModeInspectionSettings = ServiceExtensions.Settings[SettingsType.ScanModeInspection] as ScanModeInspectionSettings;
        readonly SharpenVisualSettings m_SharpenVisualSettings = ServiceExtensions.Settings[SettingsType.SharpenVisual] as SharpenVisualSettings;

        private readonly ICameraInfoService m_CameraInfoService = ServiceExtensions.Services[ServiceType.CameraInfoService] as ICameraInfoService;
        private readonly TubeContracts.Hardware.ICameraSettings m_CameraSettings = ServiceExtensions.Settings[SettingsType.CameraSettings] as TubeContracts.Hardware.ICameraSettings;
        private readonly IMVVMService m_MVVMService = ServiceExtensions.Services[ServiceType.MVVMService] as IMVVMService;
        private readonly IClearLabelInspectionSettings m_ClearLabelInspectionSettings = ServiceExtensions.Settings[SettingsType.ClearLabelInspection] as IClearLabelInspectionSettings;
        private readonly ExtensionSettings m_ExtensionSettings = ServiceExtensions.Settings[SettingsType.ExtensionSettings] as ExtensionSettings;

        /// <summary>
        /// Unlike the fields above, these properties query the registry on every access, so they
        /// always return whatever entry is registered at that moment.
        /// </summary>
        private IEnhancedZoneInspectionService EnhancedZoneInspectionService => ServiceExtensions.Services[ServiceType.EnhancedZoneInspectionService] as IEnhancedZoneInspectionService;

        private ITextInspectionSettings TextInspectionSettings => ServiceExtensions.Settings[SettingsType.TextInspectionSettings] as ITextInspectionSettings;

        private ITextureInspectionSettings TextureInspectionSettings => ServiceExtensions.Settings[SettingsType.TextureInspection] as ITextureInspectionSettings;

        private IUISettings UISettings => ServiceExtensions.Settings[SettingsType.UISettings] as IUISettings;
        private static ILicenseService s_licenseService => ServiceExtensions.Services[ServiceType.TubeLicenseService] as ILicenseService;
        #endregion

        /// <summary>
        /// Runs once per process before first use of the type, so the CPU queries are not repeated
        /// for every window instance.
        /// </summary>
        static nqSettingsWindow()
        {
            // available CPU instruction set information
            StringBuilder sb = new StringBuilder();

            // Only MMX has no leading separator, and every later feature is prefixed with ", ";
            // with MMX and SSE2 present the result is "MMX, SSE2".
            if (tsProcessor.Instance.hasMMX)
            {
                sb.Append("MMX");
            }
            if (tsProcessor.Instance.hasSSE)
            {
                sb.Append(", SSE");
            }
            if (tsProcessor.Instance.hasSSE_2)
            {
                sb.Append(", SSE2");
            }
            if (tsProcessor.Instance.hasSSE_3)
            {
                sb.Append(", SSE3");
            }
            if (tsProcessor.Instance.hasSSSE_3)
            {
                sb.Append(", SSSE3");
            }
            if (tsProcessor.Instance.hasSSE_4_1)
            {
                sb.Append(", SSSE4.1");
            }
            if (tsProcessor.Instance.hasSSE_4_2)
            {
                sb.Append(", SSSE4.2");
            }
            if (tsProcessor.Instance.hasSSE_4_a)
            {
                sb.Append(", SSSE4a");
            }
            if (tsProcessor.Instance.hasAVX)
            {
                sb.Append(", AVX");
            }
            if (tsProcessor.Instance.hasAVX2)
            {
                sb.Append(", AVX2");
            }
            availableInstructions1 = sb.ToString();

            sb = new StringBuilder();
            // This list works the other way round: each feature is followed by ", " and the
            // trailing separator is cut off afterwards.
            if (tsProcessor.Instance.hasAVX2)
            {
                sb.Append("AVX2, ");
            }
            if (tsProcessor.Instance.hasFMA3)
            {
                sb.Append("FMA3, ");
            }
            if (tsProcessor.Instance.hasBMI1)
            {
                sb.Append("BMI1, ");
            }
            if (tsProcessor.Instance.hasBMI2)
            {
                sb.Append("BMI2, ");
            }
            // With AVX2 and BMI1 the builder holds "AVX2, BMI1, " (length 12), so Remove(10, 2)
            // leaves "AVX2, BMI1"; with no features the length is 0, nothing is removed and the
            // string stays empty.
            int len = sb.Length;
            if (len >= 2)
            {
                sb = sb.Remove(len - 2, 2);
            }
            availableInstructions2 = sb.ToString();

            // thread information
            availableCoresThreads = $"{tsProcessor.Instance.CpuCores} / {tsProcessor.Instance.LogicalCores}";
        }

        /// <summary>
        /// Starts at Int32.MinValue so that the first measurement greater than that value replaces
        /// it; after that the value only goes up.
        /// </summary>
        private int maxWasteThreshold = Int32.MinValue;

        protected nqSettingsWindow()
        {
            // InitializeComponent must come first because the labels and text boxes assigned below
            // are created there.
            InitializeComponent();
            lblInstructions.Text = processorBrand;
            lblAvailableInstructions1.Text = availableInstructions1;
            lblAvailableInstructions2.Text = availableInstructions2;
            tbxAvailableCoresThreads.Text = availableCoresThreads;
            // Builds the visible tab set from the current licenses and configuration;
            // ClearTabPages finds no selected tab yet at this point, so the first page added gets
            // selected.
            ShowTabPages();

            // The subscription is made only when the registry entry implements
            // IWasteRemovalDetection; otherwise the threshold label is simply never updated.
            if (ServiceExtensions.Services[ServiceType.SettleRemovedWasteSizeDetection] is IWasteRemovalDetection wasteRemovalDetection)
            {
                wasteRemovalDetection.OnWasteThresholdMeasurement += (Action<int>)(Invoker<int>)new Action<int>(OnWasteThresholdMeasurement);
            }

            // Fills the PDF report size combo with the names of every LaneDefectSize except None.
            foreach (LaneDefectSize size in LaneDefectSizeExtensions.SizesWithoutNone)
            {
                nqComboBoxPdfReportDefectSize.Items.Add(size.ToString());
            }

            ((IReferenceImageService)ReferenceImageService).ReferenceImageChanged += ((Invoker<bool, ulong>)new Action<bool, ulong>(OnReferenceImageChanged)).As<ReferenceImageChangedEventHandler>();
            m_CameraInfoService.CameraResumed += OnCameraResumed;
            StripeCameraSettings.PropertyChanged += OnStripeCameraSettingsChanged;
            m_ClearLabelInspectionSettings.PropertyChanged += OnClearLabelInspectionSettingsPropertyChanged;
            ServiceExtensions.Settings.PersistentSettingChanged += OnSettingsChanged;
        }

        /// <summary>
        /// The reload runs on a thread-pool task, so ReloadData is called off the UI thread and the
        /// thread raising the settings change does not wait for it.
        /// </summary>
        private void OnSettingsChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (Visible)
            {
                if (ActiveForm != this)
                {
                    //only updated the gui elements if the window is visible and not focused by the operator.
                    Task.Run(() =>
                    {
                        ReloadData(false, false);
                    });
                }
            }
        }

        /// <summary>
        /// Unlike OnSettingsChanged, this reload runs synchronously on the raising thread, and only
        /// for a change of IsEnabled while the window is visible.
        /// </summary>
        private void OnClearLabelInspectionSettingsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IClearLabelInspectionSettings.IsEnabled) && Visible)
            {
                ReloadData(true, false);
            }
        }

        /// <summary>
        /// Only a change of WhiteBalanceShiftDivider triggers recalculation of the colour
        /// correction; every other stripe camera property is ignored here.
        /// </summary>
        private void OnStripeCameraSettingsChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(StripeCameraSettings.WhiteBalanceShiftDivider))
            {
                uEyeCalculateColorCorr();
            }
        }

        /// <summary>
        /// Control.Invoke blocks until the UI thread has run the delegate, so wrapping it in
        /// Task.Run keeps the thread raising CameraResumed from waiting on the UI before the form
        /// is enabled again.
        /// </summary>
        private void OnCameraResumed(object sender, CameraStripeEventArgs args)
        {
            Task.Run(() =>
            {
                return Invoke((Action)(() =>
                {
                    Enabled = true;
                }));
            });
        }

        /// <summary>
        /// Both event arguments are ignored; any reference image change simply hides the
        /// sample-rate warning label.
        /// </summary>
        private void OnReferenceImageChanged(bool arg1, ulong arg2)
        {
            labelDistanceMonitoringWarningOnSampleRateChange.Visible = false;
        }

        /// <summary>
        /// Keeps a running maximum: with measurements 12, 8 and 15 the label shows 12, then stays
        /// at 12, then shows 15.
        /// </summary>
        private void OnWasteThresholdMeasurement(int measuredThreshold)
        {
            if (measuredThreshold > maxWasteThreshold)
            {
                maxWasteThreshold = measuredThreshold;
                labelWasteDetectionThresholdMeasurementValue.Text = maxWasteThreshold.ToString();
            }
        }

        /// <summary>
        /// Chains to the protected constructor, so all controls, tabs and event subscriptions exist
        /// before the debug sink and the exit callback are stored.
        /// </summary>
        public nqSettingsWindow(ITSDebug debug, Action exitTubeScan) : this()
        {
            debugOutput = debug;
            m_TubeExit = exitTubeScan;
        }

        /// <summary>
        /// Casts the shared Vision instance on every access; if it is not a uEyeThreadClass the
        /// cast throws InvalidCastException.
        /// </summary>
        private static TubeHardware.uEyeThreadClass MyVision => (TubeHardware.uEyeThreadClass)Vision.Instance;

        private nqUCDebug DebugOutput => UCDebug;

        /// <summary>
        /// Every dialog key is also raised as a KeyDown event and checked for debug shortcuts
        /// before the base class handles it, and the base result is returned unchanged.
        /// </summary>
        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        protected override bool ProcessDialogKey(Keys keyData)
        {
            KeyEventArgs e = new KeyEventArgs(keyData);
            OnKeyDown(e);

            CheckKey(keyData);

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// The whole key value, modifiers included, is compared, so Ctrl+Shift+Alt+A does not match
        /// Ctrl+Shift+A. The notice goes to the DebugOutput control while the action goes to the
        /// debugOutput sink given to the constructor.
        /// </summary>
        private void CheckKey(Keys keyData)
        {
            int key = (int)keyData;

            // Do something according to the pressed key-Combination
            //Control + Shift + A for save the next camera images on Debug Harddrive
            if (key == (int)(Keys.Control | Keys.Shift | Keys.A))
            {
                DebugOutput.tbxBestMatch.AppendText(string.Format("Pressed CTRL+SHIFT+A\r\n"));
                debugOutput.SaveDebugImages(1);//Save 1 Images
            }
            //Control + Shift + G for generating the next Defects
            else if (key == (int)(Keys.Control | Keys.Shift | Keys.G))
            {
                DebugOutput.tbxBestMatch.AppendText(string.Format("Pressed CTRL+SHIFT+G\r\n"));
                debugOutput.GenerateDebugDefects(1);//Generate one Defect
            }
            //Control + Shift + S for save 10 next camera images on Debug Harddrive
            else if (key == (int)(Keys.Control | Keys.Shift | Keys.S))
            {
                DebugOutput.tbxBestMatch.AppendText(string.Format("Pressed CTRL+SHIFT+S\r\n"));
                debugOutput.SaveDebugImages(10);
            }
        }

        /// <summary>
        /// The selected tab is saved before Clear, because removing the pages drops the selection;
        /// ShowTabPages uses the saved page to restore it.
        /// </summary>
        private void ClearTabPages()
        {
            if (tabSettings.SelectedTab != null)
            {
                selectedTabPage = tabSettings.SelectedTab;
            }
            foreach (TabPage tab in tabSettings.TabPages)
            {
                tab.Visible = false;
            }
            tabSettings.TabPages.Clear();
        }

        /// <summary>
        /// Every flag is evaluated on each call, so calling ShowTabPages again picks up license or
        /// configuration changes; tabLog is always hidden, while the configuration, license,
        /// diagnosis and debug tabs are always shown.
        /// </summary>
        private Dictionary<TabPage, bool> GetTabPageConfiguration()
        {
            return new Dictionary<TabPage, bool>
            {
                { tabConfiguration1, true },//AlwaysShow
                { tabConfiguration2, true },//AlwaysShow
                { tabLicense, true },//AlwaysShow
                { tabLRInspection, s_licenseService.IsLicenseFeatureEnabled( Licenses.LowResInspection) },//LowResInspection Active
                { tabHRInspection, s_licenseService.IsLicenseFeatureEnabled( Licenses.HighResInspection) },//HighResInspection Active
                { tabZoneProcessing, InspectionSettings.UseFineInspection },//UseZoneProcessing Active
                { tabPdfPage, s_licenseService.IsLicenseFeatureEnabled( Licenses.PDF) },//PDF Active
                { tabPlacement, InspectionSettings.UseCoarseInspection || InspectionSettings.UseFineInspection || s_licenseService.IsLicenseFeatureEnabled( Licenses.EdgeProcessing) },//use uEYE
                { tabQLink, s_licenseService.IsLicenseFeatureEnabled(Licenses.QlinkV2Interface) || s_licenseService.IsLicenseFeatureEnabled(Licenses.QLinkV2Production) || s_licenseService.IsLicenseFeatureEnabled(Licenses.QlinkV3Production) || QLinkConfig.UseProductionWithoutQLink },
                { tabQLinkNetCounter, (!s_licenseService.IsQLinkRewinder() && s_licenseService.IsLicenseFeatureEnabled( Licenses.QLinkV2Production)) || s_licenseService.IsLicenseFeatureEnabled(Licenses.QlinkV3Production) },
                { tabQLinkRewinder, s_licenseService.IsQLinkRewinder() },

                { tabReport, s_licenseService.IsLicenseFeatureEnabled( Licenses.Report) },//Report Active
                { tabRollMapConfiguration, s_licenseService.IsDynamicRollmapEnabled() },//Rollmap Active
                { tabSnapshotRecording, s_licenseService.IsLicenseFeatureEnabled( Licenses.Snapshot) },//Snapshot Active
                { tabTraversingCamera1, HardwareSettings.TraversingCameraExpected || CommandLineParser.Arguments.Instance["TcGuiSimulation"].IsSet }, // TC is used or Simulation active
                { tabTraversingCamera2, HardwareSettings.TraversingCameraExpected || CommandLineParser.Arguments.Instance["TcGuiSimulation"].IsSet },
                { tabDistanceMonitoring, s_licenseService.IsDistanceMonitoringEnabled() },
                { tabDiagnosis, true },//AlwaysShow
                { tabLog, false },//AlwaysHide
                { tabDebug, true },//AlwaysShow
                { tabTCDebug, tsProductionData.Instance.ShowTCDebugPage },
                { tabWorkflowDebug, tsProductionData.Instance.ShowWorkflowDebugPage },
                { tabFilmRecorder, tsProductionData.Instance.ShowFilmRecorderPage },
                { tabDMDebug, tsProductionData.Instance.ShowDMDebugPage },
            };
        }

        /// <summary>
        /// Pages are added in the order the dictionary enumerates them, and only pages whose flag
        /// is true are added and made visible.
        /// </summary>
        private void ShowTabPages()
        {
            ClearTabPages();
            Dictionary<TabPage, bool> pages = GetTabPageConfiguration();
            TabPage selectedTab = null;
            foreach (KeyValuePair<TabPage, bool> pagePair in pages)
            {
                if (pagePair.Value)
                {
                    TabPage page = pagePair.Key;
                    tabSettings.TabPages.Add(page);
                    page.Visible = true;
                    if (page == selectedTabPage)
                    {
                        selectedTab = page;
                    }
                }
            }
            // If the previously selected page is no longer shown, for example when the PDF tab was
            // selected and the PDF license is now off, the first page added becomes selected.
            if (selectedTab != null)
            {
                tabSettings.SelectedTab = selectedTab;
            }
            else if (tabSettings.TabPages.Count > 0)
            {
                tabSettings.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Any enum value other than the two traversing camera and configuration entries maps to
        /// tabDebug, and nothing changes if the chosen page is currently hidden.
        /// </summary>
        public void SelectTab(PreSelectableTab tab)
        {
            TabPage selectedTab = tab == PreSelectableTab.tabTraversingCamera1 ? tabTraversingCamera1 : tab == PreSelectableTab.tabConfiguration1 ? tabConfiguration1 : tabDebug;
            if (tabSettings.TabPages.Contains(selectedTab))
            {
                tabSettings.SelectedTab = selectedTab;
            }
        }

        public void ChangeControlsAfterInspectionStateChanged()
        {
            // The auto-matrix controls can only be edited while inspection is disabled.
            var enableControl = !InspectionService.InspectionEnabled;
            nqCheckBox_AutoMatrixEnabled.Enabled = enableControl;
            panel_AutoMatrixDetection.Enabled = enableControl;
        }

        /// <summary>
        /// These flags let callers skip refreshing a debug or diagnosis view unless the window is
        /// shown and that tab is the active one; the TC flag also requires a controller.
        /// </summary>
        public bool DiagnosisUpdateable => Visible && mDiagnosisTabSelected;
        public bool DebugUpdateable => Visible && mDebugTabSelected;
        public bool TCDebugUpdateable => Visible && mTCDebugTabSelected && MyVision.Controller != null;
        public bool WorkflowDebugUpdateable => Visible && mWorkflowDebugTabSelected;

        public event SenderHandler EventCatchLiveAverageImage;
        public event SenderHandler EventLiveAverageImage;
        public event SenderHandler EventChangeUpDownMirrorMode;
        public event SenderHandler EventVDPDebugImageSaverStateChanged;

        /// <summary>
        /// Min/max images are invalidated before the optional save, and the form is hidden rather
        /// than closed so the same instance can be reused.
        /// </summary>
        private void butRetMain_Click(object sender, EventArgs e)
        {
            InspectionService.InvalidateMinMaxImages();
            if (SaveSettingsOnClose)
                StorageService.Save();
            Hide();
        }

        /// <summary>
        /// Closes the roll ticket child windows first so they do not stay open behind a hidden
        /// form; unlike the return button, nothing is saved here.
        /// </summary>
        public void ExternalClose()
        {
            rollTicketSourcesView.HideChildWindows();
            Hide();
        }

        private void butFactoryDefaultsLoad_Click(object sender, EventArgs e)
        {
            ApplicationService.ShowSettingsBackupRestoreWindow();
        }

        /// <summary>
        /// Grayscale cameras show neither saturation panel. Colour cameras use the single
        /// matrix-based value when the device reports support for that property, and otherwise the
        /// separate U and V values.
        /// </summary>
        private void SetColorSaturation(IAcquisitionDevice camera)
        {
            if (camera.IsGrayScale)
            {
                panel_Saturation.Visible = false;
                panel_SaturationUV.Visible = false;
                return;
            }
            var settings = camera.Settings;
            if (settings.PropertyIsSupported(nameof(IWriteableCameraDeviceSettings.ColorSaturationByMatrixCalculation)))
            {
                SetSaturationByMatrixCalculation(((IWriteableCameraDeviceSettings)settings).ColorSaturationByMatrixCalculation);
            }
            else
            {
                var colorSaturationParams = ((IWriteableCameraDeviceSettings)settings).ColorSaturationUVChannelBased;
                SetSaturationUVChannelBased(colorSaturationParams.SaturationU, colorSaturationParams.SaturationV);
            }
        }

        /// <summary>
        /// The single-value panel is moved onto the UV panel's position so it fills the same spot
        /// on the page.
        /// </summary>
        private void SetSaturationByMatrixCalculation(double s)
        {
            panel_Saturation.Visible = true;
            panel_SaturationUV.Visible = false;
            panel_Saturation.Location = panel_SaturationUV.Location;
            nqNumericTextBox_ColorSaturation.SetText(s);
        }

        private void SetSaturationUVChannelBased(int u, int v)
        {
            panel_Saturation.Visible = false;
            panel_SaturationUV.Visible = true;
            nqNumericTextBox_ColorSaturationU.SetText(u);
            nqNumericTextBox_ColorSaturationV.SetText(v);
        }

        /// <summary>
        /// Both text boxes show the same GlobalStripeOffset setting, so they are always filled
        /// together and never differ.
        /// </summary>
        private void UpdateGlobalStripeOffsetControls()
        {
            nqNumericTextBox_GlobalStripeOffset.SetText(m_ScanModeInspectionSettings.GlobalStripeOffset);
            nqNumericTextBox_GlobalStripeOffsetTC2.SetText(m_ScanModeInspectionSettings.GlobalStripeOffset);
        }
    }
}
