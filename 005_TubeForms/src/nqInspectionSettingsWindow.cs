/*
 * Drives an inspection settings window that maps widget positions to keys and values in shared
 * settings objects fetched through ServiceExtensions, and writes user choices back to those
 * objects. ReLoadData pulls the stored values into the widgets, and it runs on load, on activation
 * and after each mode change. Each change handler first calls AuthorizeToChangeSettings; when that
 * fails, it puts the widget back to the stored value and stops. Changes that alter the camera
 * setup (scan mode, web direction) pause acquisition with PauseSystem, apply the change, then call
 * ResumeSystem, and the camera-resumed event enables the form again. Event subscriptions are made
 * on load and on becoming visible, and dropped on closing and disposal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Input;
using AuxiliaryFunctions;
using ImageUI.WpfControls;
using Brilato.Core;
using Brilato.Core.InspectionConfig;
using Brilato.Core.SystemSettings;
using Brilato.Licensing;
using JalbeNix.ServiceRegistry;
using TubeContracts;
using TubeContracts.Configuration;
using TubeContracts.Configuration.Inspection;
using TubeContracts.Enums;
using TubeContracts.Hardware;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeControls;
using TubeHardware;
using TubeResources;
using TubeWpfControls;
using TubeWpfControls.Utilities;
using MessageBox = System.Windows.Forms.MessageBox;
using PdfComparisonSettings = Brilato.Core.SystemSettings.PdfComparisonConfiguration;

namespace TubeForms
{
    /// <summary>
    /// This form controls the inspection related settings such as sensitivity levels.
    /// </summary>
    public partial class nqInspectionSettingsWindow : nqForm, IDisposable
    {
        /// <summary>
        /// Editor window shown by the mask editor button; it is kept between clicks so the same
        /// instance is shown again, unless it is still null or holds a nqMaskEditorWindow.
        /// </summary>
        private Form zoneEditor;
        /// <summary>
        /// Set once a code entry succeeds in AuthorizeToChangeSettings, which then skips the
        /// prompt; cleared only in the visibility handler.
        /// </summary>
        private bool m_Authorized;

        /// <summary>
        /// Casts the shared vision instance to uEyeThreadClass on each access, so every call sees
        /// the current instance; callers test it for null before use.
        /// </summary>
        private static uEyeThreadClass MyVision => (uEyeThreadClass) Brilato.Core.Vision.Instance;

        /// <summary>
        /// Looked up from the service registry on each access rather than cached, so license checks
        /// always use the registered service.
        /// </summary>
        private static ILicenseService s_licenseService =>
            ServiceExtensions.Services[ServiceType.LicenseService] as ILicenseService;

        /// <summary>
        /// Shows the defect and sensitivity panel when either the BrilatoFine or the BrilatoCoarse
        /// license feature is enabled, and hides it when neither is. Called from the constructor,
        /// OnLoad and OnActivated, so a license change shows up the next time the window is
        /// activated.
        /// </summary>
        private void SetInspectionSpecificSettingsVisibleState()
        {
            panel_InspectionSpecificSettings.Visible =
                s_licenseService.IsLicenseFeatureEnabled(Licenses.BrilatoFine) ||
                s_licenseService.IsLicenseFeatureEnabled(Licenses.BrilatoCoarse);
        }

        /// <summary>
        /// Marker and border colour shared by the slider and all three defect size selectors, so
        /// the selected item looks the same in each.
        /// </summary>
        private static System.Windows.Media.Color SelectedItemColor = System.Windows.Media.Colors.OrangeRed;

        /// <summary>
        /// Unlike most accessors at the end of the class, this is read once when the type is
        /// initialised, so a later replacement of the registered settings object would not be seen
        /// here.
        /// </summary>
        private static readonly IDistanceMonitoringSettings m_DistanceMonitoringConfiguration =
            ServiceExtensions.Settings[SettingsType.DistanceMonitoringSettings] as IDistanceMonitoringSettings;

        /// <summary>
        /// Five sensitivity steps; Key1 is written to the light settings and Key2 to the colour
        /// settings by SelectInspectionSensitivity. The slider shows them in reverse order, so
        /// slider index 0 maps to entry 4 (BRIGHT/COARSE) and slider index 4 to entry 0
        /// (DARK/FINE).
        /// </summary>
        private readonly Dictionary<int, KeyCombination> InspectionSensitivityCombinations = new Dictionary<int, KeyCombination>
        {
            { 0, new KeyCombination { Key1 = "DARK", Key2 = "FINE" } },
            { 1, new KeyCombination { Key1 = "NORMAL", Key2 = "FINE" } },
            { 2, new KeyCombination { Key1 = "NORMAL", Key2 = "NORMAL" } },
            { 3, new KeyCombination { Key1 = "BRIGHT", Key2 = "NORMAL" } },
            { 4, new KeyCombination { Key1 = "BRIGHT", Key2 = "COARSE" } }
        };

        /// <summary>
        /// Each event starts with an empty handler, so the click handlers can raise it directly
        /// without a null check even when no one has subscribed.
        /// </summary>
        public event Action PdfComparisonRequested = () => { };
        public event Action OpenDeltaEEditorRequested = () => { };
        public event Action OpenBarcodeEditorRequested = () => { };
        public event Action OpenNumberRecognitionEditorRequested = () => { };

        /// <summary>
        /// InitializeComponent must run first, because every line after it uses the
        /// designer-created controls and the WPF children hosted in them.
        /// </summary>
        public nqInspectionSettingsWindow()
        {
            InitializeComponent();

            SetInspectionSpecificSettingsVisibleState();
            RefreshWebViewing();
            
            stepSlider_InspectionSensitivity.MarkerColor = SelectedItemColor;
            defectSizeSelector_Primary.SelectedButtonBorderColor = SelectedItemColor;
            defectSizeSelector_Secondary.SelectedButtonBorderColor = SelectedItemColor;
            defectSizeSelector_Matrix.SelectedButtonBorderColor = SelectedItemColor;

            // The WPF slider and selectors get both a selection handler and preview handlers; the
            // preview handlers can block the input before the selection handler ever runs.
            stepSlider_InspectionSensitivity.StepSelected += stepSlider_InspectionSensitivity_StepSelected;
            stepSlider_InspectionSensitivity.PreviewMouseDown += OnPreviewMouseDown;
            stepSlider_InspectionSensitivity.PreviewKeyDown += OnWPFPreviewKeyDown;
            
            defectSizeSelector_Primary.DefectSizeSelected += DefectSizeSelector_Primary_DefectSizeSelected;
            defectSizeSelector_Primary.PreviewMouseDown += OnPreviewMouseDown;
            defectSizeSelector_Primary.PreviewKeyDown += OnWPFPreviewKeyDown;

            defectSizeSelector_Secondary.DefectSizeSelected += DefectSizeSelector_Secondary_DefectSizeSelected;
            defectSizeSelector_Secondary.PreviewMouseDown += OnPreviewMouseDown;
            defectSizeSelector_Secondary.PreviewKeyDown += OnWPFPreviewKeyDown;

            defectSizeSelector_Matrix.DefectSizeSelected += DefectSizeSelector_Matrix_DefectSizeSelected;
            defectSizeSelector_Matrix.PreviewMouseDown += OnPreviewMouseDown;
            defectSizeSelector_Matrix.PreviewKeyDown += OnWPFPreviewKeyDown;

            ((INotifyPropertyChanged)WebViewingSetting).PropertyChanged += OnWebViewingChanged;
            // CameraResumed is what re-enables the form after PauseSystem has disabled it.
            CameraInfoService.CameraResumed += OnCameraInfoService;
          
        }
        private IClearLabelInspectionSettings ClearLabelInspectionSettings =>
            ServiceExtensions.Settings[SettingsType.ClearLabelInspectionSetting] as IClearLabelInspectionSettings;

        private HRDefectInspectionClearLabelSettings HRDefectClearLabelSettings =>
            ServiceExtensions.Settings[SettingsType.HRClearLabelDefectInspectionSetting] as HRDefectInspectionClearLabelSettings;


        /// <summary>
        /// A close by the user is turned into a hide, so the same instance and its state are reused
        /// the next time the window is shown; other close reasons go ahead.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }

        /// <summary>
        /// Task.Run moves the blocking Invoke onto a pool thread, so the thread raising
        /// CameraResumed is not held while the UI thread sets Enabled back to true.
        /// </summary>
        private void OnCameraInfoService(object sender, CameraStripeEventArgs args)
        {
            Task.Run(() => Invoke(new Action(() => Enabled = true)));
        }

        /// <summary>
        /// Keeps the web direction button in step with the setting when it is changed elsewhere:
        /// the key change sets the toggle state ("NORMAL" gives true), and the Alt1 permission
        /// change sets Enabled.
        /// </summary>
        private void OnWebViewingChanged(object sender, PropertyChangedEventArgs e)
        {
            if ("SelectedSettingsKey" == e.PropertyName)
            {
                butWebDirection.SetToggleStateBoolean(WebViewingSetting.SelectedSettingsKey == "NORMAL");
            }
            else if (nameof(WebViewingSetting.AllowAlt1WebViewing) == e.PropertyName)
            {
                butWebDirection.Enabled = WebViewingSetting.AllowAlt1WebViewing;
            }
        }


        /// <summary>
        /// Marking the WPF preview event handled when authorization fails keeps the hosted slider
        /// or selector from acting on the press.
        /// </summary>
        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = !AuthorizeToChangeSettings();
        }

        #region Defect Sensitivity
        /// <summary>
        /// The selector index goes through DefectSizeKeyFromIndex, so index 2 stores "SMALL" in the
        /// matrix settings.
        /// </summary>
        private void DefectSizeSelector_Matrix_DefectSizeSelected(object sender, DefectSizeSelector.DefectSizeSelectedEventArgs e)
        {
            CurrentMatrixSettingsKey = DefectSizeKeyFromIndex(e.SelectedIndex);
        }

        private void DefectSizeSelector_Secondary_DefectSizeSelected(object sender, DefectSizeSelector.DefectSizeSelectedEventArgs e)
        {
            CurrentSecondarySettingsKey = DefectSizeKeyFromIndex(e.SelectedIndex);
        }

        private void DefectSizeSelector_Primary_DefectSizeSelected(object sender, DefectSizeSelector.DefectSizeSelectedEventArgs e)
        {
            CurrentPrimarySettingsKey = DefectSizeKeyFromIndex(e.SelectedIndex);
        }
        #endregion

        #region Inspection Sensitivity
        /// <summary>
        /// Reverses the slider index before looking up the pair: with five entries, slider index 1
        /// gives 5 - 1 - 1 = 3, which is BRIGHT/NORMAL.
        /// </summary>
        private void stepSlider_InspectionSensitivity_StepSelected(object sender, StepSlider.StepSelectedEventArgs e)
        {
            SelectInspectionSensitivity(InspectionSensitivityCombinations.Count - 1 - e.SelectedIndex);
        }

        #endregion
        /// <summary>
        /// The mask editor needs a reference image and fine inspection; the measurement tool needs
        /// a reference image and distance monitoring enabled.
        /// </summary>
        private void EnableToolsButtons()
        {
            bool hasReferenceImage = ReferenceImageService.ReferenceImagePresent;
            button_MaskEditor.Enabled = ReferenceImageService.ReferenceImagePresent &&
                                    InspectionSettings.UseFineInspection && hasReferenceImage;
            button_MeasurementTool.Enabled = (ReferenceImageService.ReferenceImagePresent && m_DistanceMonitoringConfiguration.Enabled) && hasReferenceImage;
        }

        /// <summary>
        /// Subscribing before ReLoadData lets setting changes raised during the reload reach the
        /// handlers; passing true rebuilds the scan mode list.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Subscribe();
            SetInspectionSpecificSettingsVisibleState();
            ReLoadData(true);
        }

        private void OnReferenceImagePresentChanged()
        {
            OnToolButtonsStateChanged();
        }

        /// <summary>
        /// Shared target for reference image, inspection method and distance monitoring events,
        /// which may arrive on any thread; it re-enters itself through Invoke so EnableToolsButtons
        /// always runs on the UI thread.
        /// </summary>
        private void OnToolButtonsStateChanged()
        {
            if (InvokeRequired)
            {
                try { Invoke(new Action(() => OnToolButtonsStateChanged()));}
                catch (ObjectDisposedException) { } // Ignore. This event can occur at any time and the form might be removed already.
            }
            else
            {
                EnableToolsButtons();
            }
        }

        /// <summary>
        /// Each activation re-reads licenses, tool button state and all settings without rebuilding
        /// the scan mode list. The four editor buttons are enabled only when a reference image is
        /// present and their feature or service reports itself enabled.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            SetInspectionSpecificSettingsVisibleState();
            OnToolButtonsStateChanged();
            ReLoadData(false);
            stepSlider_InspectionSensitivity.UpdateLayout();
            buttonPdfCompare.Enabled = ReferenceImageService.ReferenceImagePresent && PdfComparisonSettings.IsEnabled();
            buttonDeltaE.Enabled = ReferenceImageService.ReferenceImagePresent && ServiceAccess.DeltaEService.Enabled;
            buttonBarcode.Enabled = ReferenceImageService.ReferenceImagePresent && ServiceAccess.BarcodeService.Enabled;
            buttonNumberRecognition.Enabled = ReferenceImageService.ReferenceImagePresent && ServiceAccess.NumberRecognitionService.Enabled;
            this.Refresh();
            // A window that cannot take focus is pushed behind other windows instead of staying in
            // front.
            if (!this.CanFocus)
            {
                this.SendToBack();
            }
        }

        /// <summary>
        /// Always returns false, so the base form treats this window as one that cannot be closed.
        /// </summary>
        protected override bool CanClose()
        {
            return false;
        }

        /// <summary>
        /// Full primary monitor size, used by ShowForm when the main window is not movable.
        /// </summary>
        private static Size ToolsWindowSize
        {
            get
            {
                Rectangle rct = nqConst.PrimaryMonitorRectangle;
                return rct.Size;
            }
        }

        #region properties

        /// <summary>
        /// Coarse inspection reads the LR defect key; otherwise the clear label setting decides
        /// between the clear label key and the plain HR defect key. The clear label branch is not
        /// upper-cased, but DefectSizeIndexFromSettingsKey upper-cases its input, so the result
        /// maps the same way.
        /// </summary>
        private string CurrentPrimarySettingsKey
        {
            get
            {
                if (!InspectionSettings.UseCoarseInspection)
                {
                    if(!ClearLabelInspectionSettings.IsEnabled)
                        return HRDefectSettings.SelectedSettingsKey.ToUpper();

                    return HRDefectClearLabelSettings.SelectedSettingsKey;
                }

                return
                    LRDefectSettings.SelectedSettingsKey.ToUpper();
            }
            // The setter picks its target with the same coarse and clear label tests as the
            // getter, so a value written here is read back by the getter.
            set
            {
                if (InspectionSettings.UseCoarseInspection)
                {
                    LRDefectSettings.SelectedSettingsKey = value;
                }
                else
                {
                    if (ClearLabelInspectionSettings.IsEnabled)
                        HRDefectClearLabelSettings.SelectedSettingsKey = value;
                    else
                        HRDefectSettings.SelectedSettingsKey = value;
                }
            }
        }

        /// <summary>
        /// Secondary and matrix keys have no coarse variant; they always go to their HR settings
        /// objects.
        /// </summary>
        private string CurrentSecondarySettingsKey
        {
            get => HRDefectSecondarySettings.SelectedSettingsKey.ToUpper();
            set => HRDefectSecondarySettings.SelectedSettingsKey = value;
        }

        private string CurrentMatrixSettingsKey
        {
            get => HRDefectMatrixSettings.SelectedSettingsKey.ToUpper();
            set => HRDefectMatrixSettings.SelectedSettingsKey = value;
        }
        #endregion

        /// <summary>
        /// 0 is LARGE, 1 MEDIUM, 2 SMALL; any other index throws, so the selectors must not offer
        /// more than three choices.
        /// </summary>
        private string DefectSizeKeyFromIndex(int index)
        {
            switch (index)
            {
                case 0:
                    return "LARGE";
                case 1:
                    return "MEDIUM";
                case 2:
                    return "SMALL";
                default:
                    throw new ArgumentException(string.Format("Index cannot have value '{0}'!", index));
            }
        }

        /// <summary>
        /// Inverse of DefectSizeKeyFromIndex and case-insensitive, so "medium" gives 1. An unknown
        /// stored key throws, which aborts ReLoadData at the selector step.
        /// </summary>
        private int DefectSizeIndexFromSettingsKey(string key)
        {
            switch (key.ToUpper())
            {
                case "LARGE":
                    return 0;
                case "MEDIUM":
                    return 1;
                case "SMALL":
                    return 2;
                default:
                    throw new ArgumentException(string.Format("Key cannot have value '{0}'!", key));
            }
        }

        /// <summary>
        /// Copies stored settings into every widget. aRefreshComboEntries rebuilds the scan mode
        /// list, which is also rebuilt whenever the list is empty.
        /// </summary>
        private void ReLoadData(bool aRefreshComboEntries)
        {
            // The secondary and matrix selectors live in this panel and are shown only for fine
            // inspection.
            panel_MultipleZoneProcessing.Visible = InspectionSettings.UseFineInspection;

            var lCoarseMode = InspectionSettings.UseCoarseInspection;
            if (!lCoarseMode)
            {
                HRDefectSettings.GetLocalizedKeyNamesRange();
            }
            else
            {
                LRDefectSettings.GetLocalizedKeyNamesRange();
            }

            defectSizeSelector_Primary.Symbol = DefectSizeSelector.InspectionZoneSymbol.Primary;
            defectSizeSelector_Secondary.Symbol = DefectSizeSelector.InspectionZoneSymbol.Plus;
            defectSizeSelector_Matrix.Symbol = DefectSizeSelector.InspectionZoneSymbol.Matrix;

            // Each selector is set from the key chosen by the matching property, so a coarse
            // primary reads LR settings while secondary and matrix always read HR settings.
            defectSizeSelector_Primary.SelectedIndex = DefectSizeIndexFromSettingsKey(CurrentPrimarySettingsKey);
            defectSizeSelector_Secondary.SelectedIndex = DefectSizeIndexFromSettingsKey(CurrentSecondarySettingsKey);
            defectSizeSelector_Matrix.SelectedIndex = DefectSizeIndexFromSettingsKey(CurrentMatrixSettingsKey);

            // The stored light and colour keys, from the LR or HR objects chosen by the mode, are
            // paired here for lookup in the combination table.
            KeyCombination currentKeyCombination = new KeyCombination
            {
                Key1 = lCoarseMode ? LRLightSettings.SelectedSettingsKey : HRLightSettings.SelectedSettingsKey,
                Key2 = lCoarseMode ? LRColorSettings.SelectedSettingsKey : HRColorSettings.SelectedSettingsKey
            };

            var found = false;

            // The first entry whose keys match exactly sets the slider, with the index reversed as
            // in the step handler; for example, entry 2 (NORMAL/NORMAL) gives slider index 5 - 1 -
            // 2 = 2.
            foreach (var keyCombination in InspectionSensitivityCombinations)
            {
                if (keyCombination.Value.Compare(currentKeyCombination))
                {
                    stepSlider_InspectionSensitivity.SelectedIndex =
                        InspectionSensitivityCombinations.Count - 1 - keyCombination.Key;
                    found = true;
                    break;
                }
            }
            // Stored keys that match no entry, including keys in a different letter case since
            // Compare is exact, leave the slider with index -1.
            if (!found)
            {
                stepSlider_InspectionSensitivity.SelectedIndex = -1;
                // This initialization is here in case, no combination is found. So, orange mark could be set to none of items.
            }

            // The scan mode list is touched only when a vision instance exists, since the angled
            // backing bar test depends on it.
            if (MyVision != null)
            {
                nqComboBox_ScanModeInspection.BeginSetup();
                if (aRefreshComboEntries || nqComboBox_ScanModeInspection.Items.Count == 0)
                {
                    nqComboBox_ScanModeInspection.Items.Clear();
                    bool showReflectiveBright = MyVision != null && MyVision.HasAngledBackingBarConfiguration;

                    // Entries whose backing bar is angled are listed only when the vision has an
                    // angled backing bar configuration; all other entries are always listed.
                    var entriesToAdd = ScanModeInspectionSettings.Where(
                        p => false == p.Value.BackingBarIsAngled || showReflectiveBright);
                    nqComboBox_ScanModeInspection.Items_AddLocalizedRange(
                        nqBaseInspectionSettings<nqScanModeInspectionSetting>.GetLocalizedKeyNamesRange(entriesToAdd));
                }
                // Selects the stored scan mode by its upper-cased key, passing the change handler
                // along with the control in the same way as the other programmatic selections in
                // this class.
                VisualHelper.SetSelectedKeyProgrammatically(nqComboBox_ScanModeInspection,
                    nqComboBox_ScanModeInspection_SelectedIndexChanged,
                    ScanModeInspectionSettings.SelectedSettingsKey.ToUpper());
                nqComboBox_ScanModeInspection.EndSetup();
            }

            // A new flash duration view model is built on each reload and bound to the WPF panel.
            flashDurationPanel1.DataContext = new FlashDurationViewModel(MyVision);
            nqNumericTextBox_AveragingRepeatCount.Text = AveragingSettings.RepeatCount.ToString();

            // Sync buttons show the inverse of the stored disable flags.
            butSyncX.SetToggleStateBoolean(!RegistrationSettings.DisableXSynchronisation);
            butSyncY.SetToggleStateBoolean(!RegistrationSettings.DisableYSynchronisation);

            EnableToolsButtons();
            RefreshWebViewing();
            // Mode and clear label visibility run after the values are loaded;
            // HandleClearLabelInspectionEnabledState also enables or disables the secondary and
            // matrix selectors.
            HandleFineCoarseState();
            HandleClearLabelInspectionEnabledState();

            var productionService = ServiceExtensions.Services[ServiceType.Production] as IQLinkProductionService;
            // Scan mode cannot be changed while production is running.
            nqComboBox_ScanModeInspection.Enabled = !productionService.IsInProduction;
            this.Refresh();
        }
      
        /// <summary>
        /// With neither license all three mode controls are hidden. With both, the mode combo and
        /// its label are shown. With only one, the combo is hidden because there is no choice, and
        /// in both licensed cases the clear label box appears only for fine inspection.
        /// </summary>
        private void HandleFineCoarseState()
        {
            bool coarseViewingLicenseEnabled =
                s_licenseService.IsLicenseFeatureEnabled(Licenses.BrilatoCoarse);

            bool fineViewingLicenseEnabled =
                s_licenseService.IsLicenseFeatureEnabled(Licenses.BrilatoFine);

            if (!coarseViewingLicenseEnabled && !fineViewingLicenseEnabled)
            {
                lblInspectionMode.Visible = false;
                cbInspectionMode.Visible = false;
                cbxClearLabel.Visible = false;
            }
            else if (coarseViewingLicenseEnabled && fineViewingLicenseEnabled)
            {
                lblInspectionMode.Visible = true;
                cbInspectionMode.Visible = true;
                cbxClearLabel.Visible = InspectionSettings.UseFineInspection;
            }
            else
            {
                lblInspectionMode.Visible = false;
                cbInspectionMode.Visible = false;
                cbxClearLabel.Visible = InspectionSettings.UseFineInspection;
            }

            cbxClearLabel.Enabled = InspectionSettings.UseFineInspection;
            // Index 0 stands for fine and 1 for coarse; the same mapping is used to restore the
            // combo when authorization fails.
            VisualHelper.SetIndexProgrammatically(cbInspectionMode, cbInspectionSelectedIndexChanged, InspectionSettings.UseFineInspection ? 0 : 1);

            // Averaging controls appear only when averaging is enabled and coarse inspection is
            // off.
            label_Averaging.Visible = AveragingSettings.Enabled && !InspectionSettings.UseCoarseInspection;
            nqNumericTextBox_AveragingRepeatCount.Visible = AveragingSettings.Enabled && !InspectionSettings.UseCoarseInspection;
        }

        /// <summary>
        /// Maps the combo choice through the licenses. With both, index 0 gives fine and index 1
        /// gives coarse. With only BrilatoCoarse, (index == 0 || true) &amp;&amp; true makes fine
        /// true and coarse false. With only BrilatoFine, fine is false and coarse true. With
        /// neither, both are false.
        /// </summary>
        private void cbInspectionSelectedIndexChanged(object sender, EventArgs e)
        {
            if (!AuthorizeToChangeSettings())
            {
                VisualHelper.SetIndexProgrammatically(cbInspectionMode, cbInspectionSelectedIndexChanged, InspectionSettings.UseFineInspection ? 0 : 1);
                return;
            }

            var coarseEnabled = s_licenseService.IsLicenseFeatureEnabled(Licenses.BrilatoCoarse);
            var fineEnabled = s_licenseService.IsLicenseFeatureEnabled(Licenses.BrilatoFine);
            bool currentUseFine = InspectionSettings.UseFineInspection;
            bool currentUseCoarse = InspectionSettings.UseCoarseInspection;

            bool newUseFine = (cbInspectionMode.SelectedIndex == 0 || !fineEnabled) && coarseEnabled;
            bool newUseCoarse = (!newUseFine) && fineEnabled;

            // Only a real change of method discards the reference image, stores both flags, raises
            // the method-changed event and reloads the widgets; selecting the current mode again
            // does nothing.
            if (currentUseFine != newUseFine || currentUseCoarse != newUseCoarse)
            {
                ReferenceImageService.DiscardReferenceImage();
                InspectionSettings.UseFineInspection = newUseFine;
                InspectionSettings.UseCoarseInspection = newUseCoarse;
                SystemProvider.Instance.RaiseInspectionMethodChangedEvent();
                ReLoadData(false);
            }
        }
    
        /// <summary>
        /// Clear label inspection disables the secondary and matrix selectors through both
        /// IsEnabled and SetEnabledState, and the checkbox is set without running its change
        /// handler as a user edit.
        /// </summary>
        private void HandleClearLabelInspectionEnabledState()
        {
            bool currentClearLabelEnabled = ClearLabelInspectionSettings.IsEnabled;
            VisualHelper.SetCheckProgrammatically(cbxClearLabel, cbxClearLabelCheckedChanged, currentClearLabelEnabled);
            defectSizeSelector_Matrix.IsEnabled = !currentClearLabelEnabled;
            defectSizeSelector_Secondary.IsEnabled = !currentClearLabelEnabled;
            defectSizeSelector_Matrix.SetEnabledState(!currentClearLabelEnabled);
            defectSizeSelector_Secondary.SetEnabledState(!currentClearLabelEnabled);
        }

        private void cbxClearLabelCheckedChanged(object sender, EventArgs e)
        {
            if (!AuthorizeToChangeSettings())
            {
                VisualHelper.SetCheckProgrammatically(cbxClearLabel, cbxClearLabelCheckedChanged, ClearLabelInspectionSettings.IsEnabled);
                return;
            }

            // Turning clear label on forces the averaging repeat count to 1 after showing a
            // message; turning it off leaves the count as it is.
            ClearLabelInspectionSettings.IsEnabled = cbxClearLabel.Checked;
            if(ClearLabelInspectionSettings.IsEnabled) 
            {
                StatusMessageService.PopupMessage(UserMessages.CLEAR_LABEL_NO_AVERAGING);
              AveragingSettings.RepeatCount = 1;
            }
            ReLoadData(false);
        }

        /// <summary>
        /// Used by the constructor, ReLoadData and the denied path of the web direction handler to
        /// set the button from the stored setting.
        /// </summary>
        private void RefreshWebViewing()
        {
            butWebDirection.Enabled = WebViewingSetting.AllowAlt1WebViewing;
            butWebDirection.SetToggleStateBoolean(WebViewingSetting.SelectedSettingsKey == "NORMAL");
        }

        /// <summary>
        /// The reference image is always discarded here, even when nothing is running. Only a
        /// running system disables the form and pauses the stripe camera; the returned flag must be
        /// passed to ResumeSystem.
        /// </summary>
        private bool PauseSystem()
        {
            ReferenceImageService.DiscardReferenceImage();

            bool wasRunning = MyVision != null && MyVision.IsSCRunning;

            if (wasRunning)
            {
                Enabled = false;
                uEyeRequestPause();
            }

            return wasRunning;
        }

        /// <summary>
        /// IOController is refreshed in every case, but acquisition restarts only when PauseSystem
        /// reported that it had been running.
        /// </summary>
        private void ResumeSystem(bool resumeAcquisition)
        {
            IOController.Refresh(true);

            if (resumeAcquisition)
            {
                uEyeRequestResume();
            }
        }

        private void uEyeRequestPause()
        {
            if (MyVision != null)
            {
                MyVision.ChangeStripeCameraStateSync(uEyeThreadState.THREAD_PAUSE);
            }
        }

        private void uEyeRequestResume()
        {
            if (MyVision != null)
            {
                MyVision.ChangeStripeCameraStateSync(uEyeThreadState.THREAD_PLAY);
            }
        }

        #region encapsulated app logic

        /// <summary>
        /// combinationIndex is a table key, not a slider index; a value outside 0 to 4 throws from
        /// the dictionary lookup.
        /// </summary>
        private void SelectInspectionSensitivity(int combinationIndex)
        {
            var lCoarseMode = InspectionSettings.UseCoarseInspection;
            KeyCombination keyCombination = InspectionSensitivityCombinations[combinationIndex];

            if (lCoarseMode)
            {
                LRLightSettings.SelectedSettingsKey = keyCombination.Key1;
                LRColorSettings.SelectedSettingsKey = keyCombination.Key2;
            }
            else
            {
                HRLightSettings.SelectedSettingsKey = keyCombination.Key1;
                HRColorSettings.SelectedSettingsKey = keyCombination.Key2;
            }
        }

        /// <summary>
        /// When ApplicationService.ChangeScanMode accepts the change, the stripe camera is
        /// reconfigured in this order: stripe height, digital gains, colour correction, then AOIs.
        /// </summary>
        private void nqComboBox_ScanModeInspection_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!AuthorizeToChangeSettings())
            {
                VisualHelper.SetSelectedKeyProgrammatically(nqComboBox_ScanModeInspection,
                    nqComboBox_ScanModeInspection_SelectedIndexChanged,
                    ScanModeInspectionSettings.SelectedSettingsKey.ToUpper());
                return;
            }

            if (ApplicationService.ChangeScanMode(this, nqComboBox_ScanModeInspection,
                nqComboBox_ScanModeInspection_SelectedIndexChanged))
            {
                bool wasRunning = PauseSystem();
                try
                {
                    uEyeSetPhysicalStripeHeight();
                    MyVision?.ApplyDigitalGains();
                    uEyeCalculateColorCorr();
                    uEyeInitStripeAOI();
                }
                finally
                {
                    // Resuming in finally restarts acquisition even if one of the setup calls
                    // throws.
                    ResumeSystem(wasRunning);
                }
                // The reference image is discarded a second time after resuming.
                ReferenceImageService.DiscardReferenceImage();
            }
        }

        #endregion

        #region uEye core logic

        /// <summary>
        /// Passes the scan mode's encoder offsets and stripe geometry, the mirroring flags and the
        /// sensor size to the vision object; does nothing when there is none.
        /// </summary>
        private void uEyeSetPhysicalStripeHeight()
        {
            if (MyVision != null)
            {
                MyVision.SetPhysicalStripeHeight(
                    ScanModeInspectionSettings.StripeCamera_EncoderStripeOffset_pulses,
                    ScanModeInspectionSettings.StripeCamera_EncoderStripeHeightWithOffset_pulses,
                    WebViewingSetting.MirrorLeftRight,
                    WebViewingSetting.MirrorUpDown,
                    StripeCameraSettings.StripeCameraSensorHeightPX,
                    StripeCameraSettings.StripeCameraSensorWidthPX,
                    ScanModeInspectionSettings.CameraStripeHeight_lines,
                    ScanModeInspectionSettings.GlobalStripeOffset,
                    ScanModeInspectionSettings.StripeOffsetArray(),
                    StripeCameraSettings.AoiStartOffset,
                    StripeCameraSettings.AoiExpansionSize);
            }
        }

        /// <summary>
        /// Whether the white balance shadow buffer is used comes from the production data flag;
        /// both buffers and the per-channel averages are passed along.
        /// </summary>
        private void uEyeCalculateColorCorr()
        {
            if (MyVision != null)
            {
                MyVision.CalculateColorCorrForStripeCameras(
                    tsProductionData.Instance.UseWhiteBalanceShadowBuffer,
                    tsMemory.Instance.WhiteBalanceBuffer,
                    tsMemory.Instance.WhiteBalanceShadowBuffer,
                    StripeCameraSettings.WhiteBalBlueAverage,
                    StripeCameraSettings.WhiteBalGreenAverage,
                    StripeCameraSettings.WhiteBalRedAverage,
                    WebViewingSetting.MirrorUpDown,
                    WebViewingSetting.MirrorLeftRight,
                    ScanModeInspectionSettings.BackingBarIsAngled,
                    InspectionSettings.GenerateDebugImages);
            }
        }

        private void uEyeInitStripeAOI()
        {
            if (Brilato.Core.Vision.Instance != null)
            {
                MyVision.InitStripeAOIs(WebViewingSetting.MirrorLeftRight,
                    WebViewingSetting.MirrorUpDown,
                    StripeCameraSettings.StripeCameraSensorHeightPX,
                    StripeCameraSettings.StripeCameraSensorWidthPX,
                    ScanModeInspectionSettings.CameraStripeHeight_lines,
                    ScanModeInspectionSettings.GlobalStripeOffset,
                    ScanModeInspectionSettings.StripeOffsetArray(),
                    StripeCameraSettings.AoiStartOffset,
                    StripeCameraSettings.AoiExpansionSize);
                // Runs after the AOIs are set, so the lines-to-skip count is computed from the new
                // stripe layout.
                tsProductionData.Instance.UpdateNumberOfLinesToSkipFromTopDuringCopyStripe();
            }
        }

        #endregion

        #region synchronization buttons

        /// <summary>
        /// Read once at type initialisation, like the distance monitoring settings above.
        /// </summary>
        private static readonly RegistrationSettings RegistrationSettings =
            ServiceExtensions.Settings[SettingsType.SystemDefaults_RegistrationSettings] as RegistrationSettings;

        /// <summary>
        /// Down means synchronisation disabled. Disabling asks for confirmation first: confirming
        /// sets the flag and declining puts the button back Up. Enabling again is applied at once
        /// with no question.
        /// </summary>
        private void butSyncX_Toggled(nqToggleState newState)
        {
            if (!AuthorizeToChangeSettings())
            {
                butSyncX.SetToggleStateBoolean(!RegistrationSettings.DisableXSynchronisation);
                return;
            }

            var state = (newState == nqToggleState.Down);

            if (state != RegistrationSettings.DisableXSynchronisation)
            {
                if (state)
                {
                    StatusMessageService.PopupMessage(string.Format(UserMessages.QUERY_DISABLE_SYNC, "X"),
                        () => { RegistrationSettings.DisableXSynchronisation = true; },
                        () => { butSyncX.ToggleState = nqToggleState.Up; },
                        null);
                }
                else
                {
                    RegistrationSettings.DisableXSynchronisation =
                        state;
                }
            }
        }

        /// <summary>
        /// Up stores "NORMAL" and Down stores "ALT1". The camera is paused around the change, and
        /// OnWebViewingChanged then updates the button from the new key.
        /// </summary>
        private void butWebDirection_Toggled(nqToggleState newState)
        {
            if (!AuthorizeToChangeSettings())
            {
                RefreshWebViewing();
                return;
            }

            bool wasRunning = PauseSystem();
            WebViewingSetting.SelectedSettingsKey = newState == nqToggleState.Up ? "NORMAL" : "ALT1";
            ResumeSystem(wasRunning);
        }

        private void butSyncY_Toggled(nqToggleState newState)
        {
            if (!AuthorizeToChangeSettings())
            {
                butSyncY.SetToggleStateBoolean(!RegistrationSettings.DisableYSynchronisation);
                return;
            }

            var state = (newState == nqToggleState.Down);

            if (state != RegistrationSettings.DisableYSynchronisation)
            {
                if (state)
                {
                    StatusMessageService.PopupMessage(string.Format(UserMessages.QUERY_DISABLE_SYNC, "Y"),
                        () => { RegistrationSettings.DisableYSynchronisation = true; },
                        () => { butSyncY.ToggleState = nqToggleState.Up; },
                        null);
                }
                else
                {
                    RegistrationSettings.DisableYSynchronisation =
                        state;
                }
            }
        }

        /// <summary>
        /// The editor is opened on top and this window hides itself.
        /// </summary>
        private void button_MaskEditor_Click(object sender, EventArgs e)
        {
            if (zoneEditor == null || zoneEditor is nqMaskEditorWindow)
            {
                zoneEditor = new nqZoneEditorWindow();
            }

            zoneEditor.TopMost = true;
            ShowForm(zoneEditor);
            Hide();
        }

        /// <summary>
        /// With a movable main window the form opens at this window's location as a fixed 1024 by
        /// 768 dialog without a maximize box; otherwise it takes the full primary monitor size.
        /// </summary>
        private void ShowForm(Form form)
        {
            if (UISettings.MovableMainWindow)
            {
                form.Location = new Point(Location.X, Location.Y);

                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.ClientSize = new Size(1024, 768);
                form.MaximizeBox = false;
            }
            else
            {
                form.Size = ToolsWindowSize;
            }

            form.Show();
        }

        /// <summary>
        /// Inspection is deactivated before the measurement tool opens, and a new tool window is
        /// created on each click.
        /// </summary>
        private void button_MeasurementTool_Click(object sender, EventArgs e)
        {
            InspectionService.DeactivateInspection("Measurement tool");
            var measurementToolWindow = new nqMeasurementToolWindow();
            measurementToolWindow.TopMost = true;
            ShowForm(measurementToolWindow);
            Hide();
        }

        #endregion

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            Unsubscribe();
        }

        /// <summary>
        /// Unsubscribing first means repeated calls from OnLoad and each show register the handlers
        /// only once.
        /// </summary>
        private void Subscribe()
        {
            Unsubscribe();
            ((INotifyPropertyChanged)WebViewingSetting).PropertyChanged += OnWebViewingChanged;
            SystemProvider.Instance.InspectionMethodChangedEvent += OnToolButtonsStateChanged;
            SystemProvider.Instance.DistanceMonitoringConfigurationChangedEvent += OnToolButtonsStateChanged;
            ReferenceImageService.ReferenceImagePresentChanged += OnReferenceImagePresentChanged;
            CameraInfoService.CameraResumed += OnCameraInfoService;
        }

        private void Unsubscribe()
        {
            ((INotifyPropertyChanged)WebViewingSetting).PropertyChanged -= OnWebViewingChanged;
            SystemProvider.Instance.InspectionMethodChangedEvent -= OnToolButtonsStateChanged;
            SystemProvider.Instance.DistanceMonitoringConfigurationChangedEvent -= OnToolButtonsStateChanged;
            ReferenceImageService.ReferenceImagePresentChanged -= OnReferenceImagePresentChanged;
            CameraInfoService.CameraResumed -= OnCameraInfoService;
        }

        /// <summary>
        /// Drops the event subscriptions before base disposal, so the settings and services no
        /// longer call into a disposed form.
        /// </summary>
        public new void Dispose()
        {
            Unsubscribe();
            base.Dispose();
        }

        private void nqInspectionSettingsWindow_Shown(object sender, EventArgs e)
        {
            //Make sure colors don't mismatch when I open the screen.
            stepSlider_InspectionSensitivity.UpdateLayout();
        }

        private void buttonPdfCompare_Click(object sender, EventArgs e)
        {
            PdfComparisonRequested();
        }

        /// <summary>
        /// acceptedValue is the value the text box keeps. When denied it keeps the stored count;
        /// with clear label enabled the count is forced to 1 and a message explains why; otherwise
        /// the new value is stored and read back.
        /// </summary>
        private void nqNumericTextBox_AveragingRepeatCount_ValueChanged(object sender, object value,
            out object acceptedValue)
        {
            if (!AuthorizeToChangeSettings())
            {
                acceptedValue = AveragingSettings.RepeatCount;
                return;
            }

            if (!ClearLabelInspectionSettings.IsEnabled)
            {
                AveragingSettings.RepeatCount = (int)value;
                acceptedValue = AveragingSettings.RepeatCount;
            }
            else
            {
                StatusMessageService.PopupMessage(UserMessages.NO_AVERAGING_CLEAR_LABEL);
                acceptedValue = AveragingSettings.RepeatCount = 1;
            }
        }

        /// <summary>
        /// Each editor button deactivates inspection with its own reason text before raising its
        /// event.
        /// </summary>
        private void buttonDeltaE_Click(object sender, EventArgs e)
        {
            InspectionService.DeactivateInspection("DeltaE opened");
            OpenDeltaEEditorRequested();
        }

        private void buttonBarcode_Click(object sender, EventArgs e)
        {
            InspectionService.DeactivateInspection("Barcode opened");
            OpenBarcodeEditorRequested();
        }

        private void buttonNumberRecognition_Click(object sender, EventArgs e)
        {
            InspectionService.DeactivateInspection("OCR opened");
            OpenNumberRecognitionEditorRequested();
        }

        private void nqInspectionSettingsWindow_VisibleChanged(object sender, EventArgs e)
        {
            if(!Visible)
            {
                // With advanced permissions, hiding resets authorization, so the next change asks
                // for the code again; otherwise a code once entered stays valid.
                if (UISettings.AdvancedPermissions)
                {
                    m_Authorized = false;
                }
            }
            else
            {
                // Showing the window subscribes again, since OnClosing may have unsubscribed while
                // the instance stayed in use.
                Subscribe();
            }
        }
        /// <summary>
        /// Asks for the code once; after success m_Authorized stays true until the window is
        /// hidden with advanced permissions set. When no code is configured (null or whitespace)
        /// every call succeeds. The comparison ignores case, and a cancelled keyboard (null) is
        /// denied.
        /// </summary>
        private bool AuthorizeToChangeSettings() 
        {
            // The prompt appears only when not yet authorized and a code is configured.
            if (!m_Authorized &&
                    !string.IsNullOrWhiteSpace(UISettings.SettingsDlgCode))
            {
                string code = nqTextKeyboard.GetStringFromTextKeyboard(null, "Code", null);
                if (code == null || code.ToUpper() != UISettings.SettingsDlgCode.ToUpper())
                {
                    // The denial window is not shown while a debugger is attached; the call still
                    // returns false.
                    if (!Debugger.IsAttached)
                        new InteractionWindow(UserMessages.INCORRECT_CODE_ACCESS_DENIED).Show();

                    return false;
                }
            }

            // Reached on success or when no prompt was needed, and it remembers authorization for
            // later calls.
            return m_Authorized = true;
        }

        /// <summary>
        /// The result is discarded: asking on mouse down or key down makes a successful entry set
        /// m_Authorized, so the change handler that follows passes without a second prompt.
        /// </summary>
        private void OnMouseDown(object sender, EventArgs e)
        {
            AuthorizeToChangeSettings();
        }

        private void OnPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            AuthorizeToChangeSettings();
        }

        /// <summary>
        /// As with the WPF mouse preview, marking the key event handled blocks keyboard input to
        /// the hosted control when authorization fails.
        /// </summary>
        private void OnWPFPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            e.Handled = !AuthorizeToChangeSettings();
        }

        #region Accessors

        /// <summary>
        /// Each accessor below fetches its object from the registry on every access and casts it
        /// with as, so a missing or mismatched entry yields null.
        /// </summary>
        private static ScanModeInspectionSettings ScanModeInspectionSettings => ServiceExtensions.Settings[SettingsType.ScanModeInspectionSetting] as ScanModeInspectionSettings;

        private static PdfComparisonSettings PdfComparisonSettings =>
            ServiceExtensions.Settings[SettingsType.PdfComparisonSettings] as PdfComparisonSettings;

        private static StripeCameraSettings StripeCameraSettings =>
            ServiceExtensions.Settings[SettingsType.StripeCameraSettings] as StripeCameraSettings;

        private static IIOControlService IOController => ServiceExtensions.Services[ServiceType.IOController] as IIOControlService;

        private static IWebViewingSettings WebViewingSetting =>
            ServiceExtensions.Settings[SettingsType.WebViewing] as IWebViewingSettings;

        private static ICameraInfoService CameraInfoService => ServiceExtensions.Services[ServiceType.CameraInfoService] as ICameraInfoService;

        private static IUISettings UISettings => ServiceExtensions.Settings[SettingsType.UI] as IUISettings;

        private static IInspectionSettings InspectionSettings => ServiceExtensions.Settings[SettingsType.Inspection] as IInspectionSettings;

        private static LRColorInspectionSettings LRColorSettings =>
            ServiceExtensions.Settings[SettingsType.LRColorInspectionSetting] as LRColorInspectionSettings;

        private static LRDefectInspectionSettings LRDefectSettings =>
            ServiceExtensions.Settings[SettingsType.LRDefectInspectionSetting] as LRDefectInspectionSettings;

        private static LRLightInspectionSettings LRLightSettings =>
            ServiceExtensions.Settings[SettingsType.LRLightInspectionSetting] as LRLightInspectionSettings;

        private static HRColorInspectionSettings HRColorSettings =>
            ServiceExtensions.Settings[SettingsType.HRColorInspectionSetting] as HRColorInspectionSettings;

        private static HRDefectInspectionSettings HRDefectSettings =>
            ServiceExtensions.Settings[SettingsType.HRDefectInspectionSetting] as HRDefectInspectionSettings;

        private static HRDefectInspectionMatrixSettings HRDefectMatrixSettings =>
            ServiceExtensions.Settings[SettingsType.HRDefectInspectionMatrixSetting] as HRDefectInspectionMatrixSettings;

        private static HRDefectInspectionSecondarySettings HRDefectSecondarySettings =>
            ServiceExtensions.Settings[SettingsType.HRDefectInspectionSecondarySetting] as HRDefectInspectionSecondarySettings;

        private static HRLightInspectionSettings HRLightSettings =>
            ServiceExtensions.Settings[SettingsType.HRLightInspectionSetting] as HRLightInspectionSettings;

        private static IApplicationService ApplicationService => ServiceExtensions.Services[ServiceType.Application] as IApplicationService;

        private static IInspectionService InspectionService => ServiceExtensions.Services[ServiceType.InspectionService] as IInspectionService;

        private static IReferenceImageProvider ReferenceImageService =>
            ServiceExtensions.Services[ServiceType.IReferenceImageProvider] as IReferenceImageProvider;

        private static IStatusMessageService StatusMessageService => ServiceExtensions.Services[ServiceType.StatusMessageService] as IStatusMessageService;

        private static AveragingSettings AveragingSettings => ServiceExtensions.Settings[SettingsType.Averaging] as AveragingSettings;

        #endregion

        private void OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            AuthorizeToChangeSettings();
        }

        /// <summary>
        /// Pairs a light key with a colour key for the sensitivity table.
        /// </summary>
        private class KeyCombination
        {
            public string Key1 { get; set; }
            public string Key2 { get; set; }

            public bool Compare(KeyCombination c)
            {
                return Compare(c.Key1, c.Key2);
            }

            /// <summary>
            /// Both keys must match exactly, so letter case matters and a null matches only null.
            /// </summary>
            public bool Compare(string key1, string key2)
            {
                return key1 == Key1 && key2 == Key2;
            }
        }
    }
}
