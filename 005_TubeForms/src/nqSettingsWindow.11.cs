/*
 * Typed accessors over the shared Settings and Services registries sit alongside teardown of the
 * hosted WPF content and the handlers that write user input straight into those settings objects.
 * Each accessor looks up its registry entry on every read, so it returns whatever the registry
 * holds at that moment, or null when the entry has another type. The ValueChanged handlers take a
 * proposed value, store it (sometimes clamped), and hand back through acceptedValue what was
 * actually stored, so the control can show that value. Several handlers then raise
 * RefreshHistogramPositionRequest or refresh dependent controls so that views derived from the
 * changed setting follow it.
 */
using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Forms;
using System.Linq;
using TubeControls;
using JalbeNix.ServiceRegistry;
using TubeContracts.Hardware;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using JalbeNix.DigitalIO;
using TubeHardware;
using Brilato.Core;
using JalbeNix.DigitalIO.UI.Views;
using JalbeNix.DigitalIO.UI.ViewModels;
using System.Drawing;
using Brilato.Licensing;
using static System.FormattableString;
using Brilato.Core.SystemSettings;
using AuxiliaryFunctions;
using TubeContracts;
using TubeContracts.Configuration.EagleView;
using TubeContracts.Configuration.Inspection;
using TubeContracts.Configuration.QLink;
using TubeContracts.Enums;
using TubeWpfControls;
using TubeWpfControls.Utilities;
using JalbeNix.PdfReport.Settings;
using static JalbeNix.ServiceRegistry.ServiceExtensions;
using static TubeContracts.Enums.InteractionWindowStatus;
using System.Windows.Forms.Integration;
using JalbeNix.QLink.UI;
using JalbeNix.QLink.UI.Settings;
using IQLinkRewinderSettings = Brilato.Core.SystemSettings.QLink.QLinkRewinderConfiguration;
using PdfComparisonSettings = Brilato.Core.SystemSettings.PdfComparisonConfiguration;
using CommandLineParser = AuxiliaryFunctions.CommandLineParser;

namespace TubeForms
{
    public partial class nqSettingsWindow : Form
    {
        #region Private Properties
        /// <summary>
        /// Reads the same MarkingRollMap entry as RollMapSettings below, so both names reach the
        /// same registry entry.
        /// </summary>
        private static TubeContracts.Configuration.IRollMapSettings m_RollMapSettings { get { return Settings[SettingsType.MarkingRollMap] as TubeContracts.Configuration.IRollMapSettings; } }
        /// <summary>
        /// Reads the same RollManagement entry as RollManagementSettings further down.
        /// </summary>
        private static TubeContracts.Configuration.IRollManagementSettings m_RollManagementSettings { get { return Settings[SettingsType.RollManagement] as TubeContracts.Configuration.IRollManagementSettings; } }
        private static IDistanceMonitoringSettings DistanceMonitoringConfiguration { get { return Settings[SettingsType.DistanceMonitoring] as IDistanceMonitoringSettings; } }
        private static PdfReportSettings PdfReportSettings { get { return Settings[SettingsType.PdfReport] as PdfReportSettings; } }
        private static TubeContracts.Configuration.IQLinkSettings QLinkConfig => Settings[SettingsType.QLink] as IQLinkSettings;
        /// <summary>
        /// Unlike most accessors this one is an instance property and dereferences the cast result,
        /// so a missing or differently typed QLinkNetCounter entry throws NullReferenceException
        /// instead of yielding null.
        /// </summary>
        private IPressNetCounterSettings QLinkPressNetCounterSettings => (Settings[SettingsType.QLinkNetCounter] as IQLinkNetCounterSettings).Press;
        private ISlitterNetCounterSettings QLinkSlitterNetCounterSettings => (Settings[SettingsType.QLinkNetCounter] as IQLinkNetCounterSettings).Slitter;
        private static IQLinkRewinderSettings RewinderSettings => Settings[SettingsType.QLinkRewinder] as IQLinkRewinderSettings;
        private static TubeContracts.Configuration.IRollMapSettings RollMapSettings => Settings[SettingsType.MarkingRollMap] as TubeContracts.Configuration.IRollMapSettings;
        private static IIOControlSettings IOControlSettings => Settings[SettingsType.IOControl] as IIOControlSettings;
        private static IDefectQueueSettings DefectQueueSettings => Settings[SettingsType.DefectQueue] as IDefectQueueSettings;
        private static PdfComparisonSettings PdfComparisonSettings => Settings[SettingsType.PdfComparison] as PdfComparisonSettings;
        private static FlashOffDetectionSettings FlashOffDetectionSettings => Settings[SettingsType.FlashOffDetection] as FlashOffDetectionSettings;
        private static StripeCameraSettings StripeCameraSettings => Settings[SettingsType.StripeCamera] as StripeCameraSettings;

        private static Brilato.Core.SystemSettings.HardwareSettings HardwareSettings => Settings[SettingsType.Hardware] as Brilato.Core.SystemSettings.HardwareSettings;
        private static ZoneProcessingSettings ZoneProcessingSettings => Settings[SettingsType.ZoneProcessing] as ZoneProcessingSettings;
        private static AutoMatrixDetectionSettings AutoMatrixDetectionSettings => Settings[SettingsType.AutoMatrix] as AutoMatrixDetectionSettings;
        private static AutoMatrixMagicWandToolSettings AutoMatrixMagicWandToolSettings => Settings[SettingsType.AutoMatrixMagicWand] as AutoMatrixMagicWandToolSettings;
        private static IImageAcquisitionSettings ImageAcquisitionSettings => Settings[SettingsType.ImageAcquisition] as IImageAcquisitionSettings;
        private static IPlacementSettings PlacementSettings => Settings[SettingsType.Placement] as IPlacementSettings;
        private static IRollManagementSettings RollManagementSettings => Settings[SettingsType.RollManagement] as IRollManagementSettings;
        private static IWebViewingSettings WebViewingSettings => Settings[SettingsType.WebViewing] as IWebViewingSettings;
        private static IUserIOSettings UserIOSettings => Settings[SettingsType.UserIO] as IUserIOSettings;
        private static IAutoWasteSettings AutoWasteSettings => Settings[SettingsType.AutoWaste] as IAutoWasteSettings;
        private static Brilato.Core.RegistrationSettings RegistrationSettings => Settings[SettingsType.Registration] as Brilato.Core.RegistrationSettings;
        private static SnapshotRecordingSettings SnapshotRecordingSettings => Settings[SettingsType.SnapshotRecording] as SnapshotRecordingSettings;

        private static IViewWindow EagleViewViewWindowSettings => Settings[SettingsType.EagleViewViewWindow] as IViewWindow;
        private static IEagleViewCameraImage EagleViewCameraImageSettings => Settings[SettingsType.EagleViewCameraImage] as IEagleViewCameraImage;
        private static IStepperMotor EagleViewStepperMotorSettings => Settings[SettingsType.EagleViewStepperMotor] as IStepperMotor;
        private static IUserInterface EagleViewUserInterfaceSettings => Settings[SettingsType.EagleViewUserInterface] as IUserInterface;
        private static ISyncLeds EagleViewSyncLedsSettings => Settings[SettingsType.EagleViewSyncLeds] as ISyncLeds;
        private static IDSCameraSettings IDSCameraSettings => Settings[SettingsType.IDSCamera] as IDSCameraSettings;
        private static Brilato.Core.InspectionConfig.StrobeIlluminationSettings StrobeIlluminationSettings => Settings[SettingsType.StrobeIllumination] as Brilato.Core.InspectionConfig.StrobeIlluminationSettings;
        private static IInspectionSettings InspectionSettings => Settings[SettingsType.Inspection] as IInspectionSettings;
        private static ZoneSettings ZoneSettings => Settings[SettingsType.Zone] as ZoneSettings;
        /// <summary>
        /// The service accessors resolve through the Services registry on every read, in the same
        /// way as the settings accessors above.
        /// </summary>
        private IIOControlService IOControl => Services[ServiceType.IOControl] as IIOControlService;
        private IInspectionService InspectionService => Services[ServiceType.Inspection] as IInspectionService;
        private static IReferenceImageProvider ReferenceImageService => Services[ServiceType.ReferenceImageLibrary] as IReferenceImageProvider;
        private static IStorageService StorageService => Services[ServiceType.Storage] as IStorageService;
        private static IJobService JobService => Services[ServiceType.Job] as IJobService;
        private static IApplicationService ApplicationService => Services[ServiceType.Application] as IApplicationService;
        private static IStatusMessageService StatusMessageService => Services[ServiceType.StatusMessage] as IStatusMessageService; 

        #endregion   // Private Properties

        #region Construction and destruction
      

       
        /// <summary>
        /// The designer components and the base form are disposed first; the ElementHosts and
        /// rollTicketSourcesView are released only on the explicit disposing path, not from a
        /// finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            if (disposing)
            {
                // Each host is passed by ref so the helper can null the field; a repeated Dispose
                // then finds null and skips that host.
                ElementHostDispose(ref elementHost);
                ElementHostDispose(ref elementHost2);
                ElementHostDispose(ref elementHost3);
                rollTicketSourcesView.Dispose();
            }
        }

        /// <summary>
        /// Detaches the host's own SizeChanged handler from its WPF child before disposing the
        /// host, then clears the caller's field.
        /// </summary>
        private static void ElementHostDispose(ref ElementHost elementHost)
        {
            if (elementHost == null)
                return;

            var child = elementHost.Child as System.Windows.FrameworkElement;
            if (child != null)
            {
                // Binds the host instance to its method named childFrameworkElement_SizeChanged by
                // reflection; delegates with the same target and method compare equal, so the -=
                // below removes the subscription the host made on its child. If no such method can
                // be bound, CreateDelegate throws ArgumentException.
                System.Windows.SizeChangedEventHandler sizeChangedHandler = (System.Windows.SizeChangedEventHandler)Delegate.CreateDelegate(typeof(System.Windows.SizeChangedEventHandler), elementHost, "childFrameworkElement_SizeChanged");
                child.SizeChanged -= sizeChangedHandler;
            }

            elementHost.Dispose();
            elementHost = null;
        }
        #endregion

        #region Event handling

        #region Simple String Events

        /// <summary>
        /// Caps the top limit so that top, bottom and the registration zone height fit in the
        /// corrected repeat height. Example: 1000 lines, bottom 200, zone height 300 gives a
        /// maximum of 500, so entering 650 stores and returns 500. There is no lower bound here.
        /// </summary>
        private void nqNumericTextBoxHistoYLimitTop_ValueChanged(object sender, object value, out object acceptedValue)
        {
            int tmpOldValue = RegistrationSettings.HistoYLimitTop_px;
            RegistrationSettings.HistoYLimitTop_px =
                Math.Min(ImageAcquisitionSettings.CameraRepeatHeightCorrected_lines - RegistrationSettings.HistoYLimitBottom_px - (int) RegistrationSettings.RegistrationZoneInImagePixel.Height,
                    (int) value);
            acceptedValue = RegistrationSettings.HistoYLimitTop_px;
            // The histogram is refreshed only when the stored value actually moved; entering 650
            // again while 500 is already stored changes nothing and raises no refresh.
            if (RegistrationSettings.HistoYLimitTop_px != tmpOldValue)
            {
                RefreshHistogramPositionRequest?.Invoke();
            }
        }

        /// <summary>
        /// Mirror of the top-limit handler: bottom is capped at repeat height minus top minus zone
        /// height, and the refresh fires only on a real change.
        /// </summary>
        private void nqNumericTextBoxHistoYLimitBottom_ValueChanged(object sender, object value, out object acceptedValue)
        {
            int tmpOldValue = RegistrationSettings.HistoYLimitBottom_px;
            RegistrationSettings.HistoYLimitBottom_px =
                Math.Min(ImageAcquisitionSettings.CameraRepeatHeightCorrected_lines - RegistrationSettings.HistoYLimitTop_px - (int) RegistrationSettings.RegistrationZoneInImagePixel.Height,
                    (int) value);
            acceptedValue = RegistrationSettings.HistoYLimitBottom_px;
            if (RegistrationSettings.HistoYLimitBottom_px != tmpOldValue)
            {
                RefreshHistogramPositionRequest?.Invoke();
            }
        }

        /// <summary>
        /// The checkbox means "enabled" while the setting stores "disabled", hence the negation;
        /// dependent controls are updated before the histogram refresh is requested.
        /// </summary>
        private void nqCheckBoxCoarseRegEnableX_CheckedChanged(object sender, EventArgs e)
        {
            RegistrationSettings.DisableXCoarseRegistration = !nqCheckBoxCoarseRegEnableX.Checked;
            UpdateCoarseRegistrationControls();
            RefreshHistogramPositionRequest?.Invoke();
        }

        /// <summary>
        /// Same inverted mapping for the Y axis as for X above.
        /// </summary>
        private void nqCheckBoxCoarseRegEnableY_CheckedChanged(object sender, EventArgs e)
        {
            RegistrationSettings.DisableYCoarseRegistration = !nqCheckBoxCoarseRegEnableY.Checked;
            UpdateCoarseRegistrationControls();
            RefreshHistogramPositionRequest?.Invoke();
        }
        #endregion   // Simple Events

        /// <summary>
        /// The gain returned by MyVision, which may differ from the typed value, is what gets
        /// stored for the selected camera; acceptedValue is then read back from the settings, so
        /// the box shows the value that was kept.
        /// </summary>
        private void NumericTextBoxVisionGain_ValueChanged(object sender, object value, out object acceptedValue)
        {
            double dbDigitalGain = MyVision.SetDigitalGain(selectedCameraIDMinus1, (double)value);
            m_ScanModeInspectionSettings.SetDigitalGain(selectedCameraIDMinus1, dbDigitalGain);
            acceptedValue = m_ScanModeInspectionSettings.GetDigitalGain(selectedCameraIDMinus1);
        }

        #region Motor Control

        /// <summary>
        /// Keeps at most one thread-usage window per form: closing it clears the field so the next
        /// click creates a new one, while a click on an open window only brings it to the front.
        /// </summary>
        private void btnThreads_Click(object sender, EventArgs e)
        {
            if (m_ThreadUsageWindow == null)
            {
                m_ThreadUsageWindow = new CpuUsageManaged.ThreadUsageWindow();
                m_ThreadUsageWindow.FormClosed += (a, b) => m_ThreadUsageWindow = null;
                m_ThreadUsageWindow.Show();
            }
            else
                m_ThreadUsageWindow.Activate();
        }

        /// <summary>
        /// A handle of 0 means the view is not yet registered; it is registered once and the handle
        /// is reused for every later ShowView.
        /// </summary>
        private void btnDigitalIOSettings_Click(object sender, EventArgs e)
        {
            if (m_DigitalIOSettingsWindowHandle == 0)
            {
                m_DigitalIOSettingsWindowHandle = m_MVVMService.RegisterViewableContent<DigitalIOSettingsView, DigitalIOViewModel>();
            }
            m_MVVMService.ShowView(m_DigitalIOSettingsWindowHandle);
        }

        /// <summary>
        /// Only a confirmed color is applied, both to the preview panel and to the shared
        /// production data.
        /// </summary>
        private void panelFillLiveColor_Click(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                panelFillLiveColor.BackColor = colorDialog1.Color;
                tsProductionData.Instance.DebugLiveImageFillColor = colorDialog1.Color;
            }
           
        }

        /// <summary>
        /// Toggles the shared debug flag that goes with the fill color chosen above.
        /// </summary>
        private void nqCheckBoxLiveFillColor_CheckedChanged(object sender, EventArgs e)
        {
            tsProductionData.Instance.DebugFillLiveImageWithColor = nqCheckBoxLiveFillColor.Checked;
        }
        #endregion   // Motor Control

        #region  Save Camera Config
        /// <summary>
        /// Camera settings are not saved when the command line contains the simulation switch
        /// matched by this pattern; a message window is shown instead.
        /// </summary>
        private void buttonSaveCameraConfig_Click(object sender, EventArgs e)
        {
            if (CommandLineParser.Arguments.Instance[@"usesim *(\S+) *(\d*) *(\d*)"].IsSet)
            {
                new InteractionWindow("Cannot save camera settings in simulation mode!", null, null).Show();
            }
            else
            {
                string myDocumentsFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                // The suggested file name comes from the serial number of the selected camera,
                // indexed by selectedCameraIDMinus1.
                string serialNumber = HardwareSettings.CameraSerialNumbers[selectedCameraIDMinus1];
                string serialNumberWithExtension = serialNumber + ".xml";
                if (File.Exists(Path.Combine(myDocumentsFolder, serialNumberWithExtension)))
                {
                    // nr starts at 1 and is pre-incremented, so the first alternative tried uses
                    // 2. Example: when "X.xml" exists, GetSerialFilePath is tried with 2, then 3,
                    // and so on until the returned path does not exist.
                    int nr = 1;
                    serialNumberWithExtension = GetSerialFilePath(myDocumentsFolder, serialNumber, ++nr);
                    while (File.Exists(serialNumberWithExtension))
                    {
                        serialNumberWithExtension = GetSerialFilePath(myDocumentsFolder, serialNumber, ++nr);
                    }
                    // The loop checks full paths, but only the file name goes to the dialog,
                    // because InitialDirectory already supplies the folder.
                    serialNumberWithExtension = Path.GetFileName(serialNumberWithExtension);
                }
                using (var fileDialog = new SaveFileDialog
                {
                    InitialDirectory = myDocumentsFolder,
                    Filter = @"XML-Files|*.xml",
                    FileName = serialNumberWithExtension
                }
                )
                {
                    if (fileDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        // Saving uses the path the user confirmed, which may differ from the
                        // suggested one; cancelling writes nothing.
                        MyVision.SaveCameraConfg(selectedCameraIDMinus1, fileDialog.FileName);
                    }
                }
            }
        }
        #endregion  //  Save Camera Config

        /// <summary>
        /// The license check is read first; it decides below whether the rewinder-related
        /// checkboxes are resynchronised.
        /// </summary>
        private void cbxRewindHandling_SelectedIndexChanged(object sender, EventArgs e)
        {
            var licensed = s_licenseService.IsLicenseFeatureEnabled(Licenses.QInspectorRewindExternal);
            // The combo item text must match a RewindHandling member name, or Enum.Parse throws.
            RewindHandling selectedRewindHandling = (RewindHandling)Enum.Parse(typeof(RewindHandling), cbxRewindHandling.SelectedItem.ToString());
            IOControlSettings.RewindHandling = selectedRewindHandling;
            // The distance boxes are reloaded after the new handling is stored, so they show what
            // PlacementSettings reports once the change has been made.
            nqNumericTextBox_CameraToDefect.SetText(PlacementSettings.CameraToDefect);
            nqNumericTextBox_CameraToTarget.SetText(PlacementSettings.CameraToTarget);

            // Only with the external-rewind license are the rewinder, defect-signal and
            // graphical-queue boxes set from the current mode's settings, each call passing that
            // box's own change handler.
            if (licensed)
            {
                nqCheckBox_RewinderControl.SetCheckProgrammatically(nqCheckBox_RewinderControl_CheckedChanged, IOControlSettings.RewinderControlForCurrentModeEnabled);
                nqCheckBox_DefectSignalControl.SetCheckProgrammatically(nqCheckBox_DefectSignalControl_CheckedChanged, IOControlSettings.DefectControlForCurrentModeEnabled);
                nqCheckBoxUseGraphicalQueue.SetCheckProgrammatically(nqCheckBoxUseGraphicalQueue_CheckedChanged, DefectQueueSettings.UsedQueue == UsedDefectQueue.GraphicalQueue);
                // The graphical queue cannot be chosen while handling is InternalBrilato.
                nqCheckBoxUseGraphicalQueue.Enabled = selectedRewindHandling != RewindHandling.InternalBrilato;
            }

            // Runs whatever the license state.
            SetDenunciator();
        }

        /// <summary>
        /// Index 1 enables text inspection, index 2 texture inspection; any other index, including
        /// 0 or -1 for no selection, disables both, so at most one is enabled.
        /// </summary>
        private void nqComboBoxEnhancedInspection_SelectedIndexChanged(object sender, EventArgs e)
        {
            var selectedIndex = nqComboBoxEnhancedInspection.SelectedIndex;
            switch (selectedIndex)
            {
                case 1:
                    TextInspectionSettings.IsEnabled = true;
                    TextureInspectionSettings.IsEnabled = false;
                    break;
                case 2:
                    TextInspectionSettings.IsEnabled = false;
                    TextureInspectionSettings.IsEnabled = true;
                    break;
                default:
                    TextInspectionSettings.IsEnabled = TextureInspectionSettings.IsEnabled = false;
                    break;
            }

            // The settings button is shown only for a real choice (index above 0); listeners are
            // notified after both flags are set.
            buttonTextInspectionSettings.Visible = nqComboBoxEnhancedInspection.SelectedIndex > 0;
            EnhancedZoneInspectionService.FireSettingsChanged();
        }

        #region Rewinder
        private void cbxMirrorLaneNumbers_CheckedChanged(object sender, EventArgs e)
        {
            // Written through m_RollMapSettings, which reads the same entry as RollMapSettings.
            m_RollMapSettings.MirrorLaneNumbers = cbxMirrorLaneNumbers.Checked;
        }

        private void cbxSingleLaneProcessing_CheckedChanged(object sender, EventArgs e)
        {
            RollManagementSettings.SingleLaneProcessing = cbxSingleLaneProcessing.Checked;
        }
        #endregion   // Rewinder

        private void btnSave_Click(object sender, EventArgs e)
        {           
            // The save button only delegates to SaveJob.
            SaveJob();
        }
       

        private void btnManualArchiving_Click(object sender, EventArgs e)
        {
            // Manual archiving is delegated to ArchiverManagementWindow.ShowArchiverManager.
            ArchiverManagementWindow.ShowArchiverManager();
        }

        private void btnVerifyPDFCalibration_Click(object sender, EventArgs e)
        {
            // Delegates to OpenPdfCalibration.
            OpenPdfCalibration();
        }

        private void cbxNetCounterMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A key that does not parse as NetCounterMode changes neither the setting nor the
            // visible group boxes.
            if (Enum.TryParse<NetCounterMode>(cbxNetCounterMode.SelectedKey, out var mode))
            {
                // Both groups are hidden first so that only the one for the new mode ends up
                // visible; a mode other than Absolute or Relative leaves both hidden.
                gbxNetCounterAbsolute.Visible = false;
                gbxNetCounterRelative.Visible = false;
                QLinkSlitterNetCounterSettings.CountMode = mode;

                switch (mode)
                {
                    case NetCounterMode.Absolute:
                        gbxNetCounterAbsolute.Visible = true;
                        break;
                    case NetCounterMode.Relative:
                        gbxNetCounterRelative.Visible = true;
                        break;
                }
            }
        }

        /// <summary>
        /// value is unboxed as int; the control must deliver a boxed int, since unboxing another
        /// numeric type throws InvalidCastException. The relative limits below unbox as double in
        /// the same way.
        /// </summary>
        private void tbGoodLimitAbsolute_ValueChanged(object sender, object value, out object acceptedValue)
        {
            QLinkSlitterNetCounterSettings.GoodLimitAbsolute = (int) value;
            acceptedValue = QLinkSlitterNetCounterSettings.GoodLimitAbsolute;
        }

        private void tbWasteLimitAbsolute_ValueChanged(object sender, object value, out object acceptedValue)
        {
            QLinkSlitterNetCounterSettings.WasteLimitAbsolute = (int) value;
            acceptedValue = QLinkSlitterNetCounterSettings.WasteLimitAbsolute;
        }
        private void tbGoodLimitRelative_ValueChanged(object sender, object value, out object acceptedValue)
        {
            QLinkSlitterNetCounterSettings.GoodLimitRelative = (double) value;
            acceptedValue = QLinkSlitterNetCounterSettings.GoodLimitRelative;
        }

        private void tbWasteLimitRelative_ValueChanged(object sender, object value, out object acceptedValue)
        {
            QLinkSlitterNetCounterSettings.WasteLimitRelative = (double) value;
            acceptedValue = QLinkSlitterNetCounterSettings.WasteLimitRelative;
        }

        private void lvLicenses_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            UpdateLicenseSorting(e.Column);
        }

        /// <summary>
        /// m_LicenseSort holds a 0/1 direction per column. The comparer gets the current value,
        /// which is then flipped: (0+1)%2 = 1 and (1+1)%2 = 0. Example: the first click on column 2
        /// sorts with 0, the next with 1. Assigning a new sorter makes the ListView re-sort.
        /// </summary>
        void UpdateLicenseSorting(int col)
        {
            lvLicenses.ListViewItemSorter = new LicenseComparer(col, m_LicenseSort[col]);

            m_LicenseSort[col] = ++m_LicenseSort[col] % 2;
        }

        #endregion  // Event handling
    }
}
