/*
 * Declares the state and the control references of a tabbed Windows Forms settings window. It
 * covers camera and stripe setup, coarse and fine inspection tolerances, placement and rewinder
 * control, licenses, reports, the traversing camera and its sync LEDs, roll maps, recording,
 * distance monitoring, QLink and net counters, plus several debug and diagnosis pages. The class
 * is declared partial, and these declarations carry no logic beyond field initializers. The static
 * fields are shared by every instance of the window. The remaining fields are per window: the last
 * selected tab and camera, mouse-drag values, a cached master camera stripe bitmap with its
 * display throttle, output toggle flags, and flags for which debug tabs are selected. The control
 * fields mix private, internal and public access, so some controls can be filled directly by other
 * classes. WPF views are hosted on some pages through ElementHost.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Windows.Forms.Integration;
using CpuUsageManaged;
using NLog;
using JalbeNix.QLink.UI.Settings;
using JalbeNix.ServiceRegistry;
using TubeContracts.Configuration;
using TubeControls;
using TubeWpfControls.Workflow;

namespace TubeForms
{

    /// <summary>
    /// This form provides an easy way to configure tube software using a graphical user interface.
    /// </summary>
    public partial class nqSettingsWindow : Form, IDisposable
    {

        // used to identify the processor brand
        private static readonly string processorBrand = "";

        // used to identify and show the available instruction sets to user
        private static readonly string availableInstructions1 = "";
        /// <summary>
        /// Static and readonly, so one value is shared by all settings windows and can only be set
        /// by its initializer or a static constructor; by name it pairs with the label
        /// lblAvailableInstructions2 declared below, as availableInstructions1 pairs with
        /// lblAvailableInstructions1.
        /// </summary>
        private static readonly string availableInstructions2 = "";

        /// <summary>
        /// Static and readonly like the instruction-set strings above; by name it pairs with the
        /// public text box tbxAvailableCoresThreads declared below.
        /// </summary>
        private static readonly string availableCoresThreads = "";

        /// <summary>
        /// Readonly, so it can only be assigned in a constructor or an initializer and keeps the
        /// same reference for the lifetime of the window.
        /// </summary>
        private readonly ITSDebug debugOutput;
        // One message to rule them all.
        private const string MessageLincenseNeverExpires = "Never expires";


        // Token replacement for License timeframe until when the license remains.
        private const string MessageLincenseSoManyDaysLeft = "{0} days left";


        /// <summary>
        /// Fixed status text for a license that has run out, next to the never-expires and
        /// days-left texts above; as const it is compiled into each place that uses it.
        /// </summary>
        private const string MessageLincenseExpired = "Expired";
        /// <summary>
        /// Fixed status text for the case with no license at all, the fourth of the license status
        /// constants.
        /// </summary>
        private const string MessageLincenseNotExists = "Not licensed";


        /// <summary>
        /// Static and readonly with no initializer, so only a static constructor of this class can
        /// give it a value, and that one value is shared by every settings window instance.
        /// </summary>
        private static readonly IGlobalInspectionFeatureSettings s_globalSettings;

        /// <summary>
        /// Fires when the TubeApp is closed with no more retry possible.
        /// </summary>
        private readonly Action m_TubeExit;

        /// <summary>Tab page opened last time.</summary>
        private TabPage selectedTabPage;

        /// <summary>Id of last selected camera.</summary>
        private int selectedCameraIDMinus1;

        /// <summary>
        /// Minimum display time of master camera stripe bitmaps. This is just used to avoid unnecessary rendering activities
        /// in case stripe bitmaps arrive frequently.
        /// </summary>
        private static readonly TimeSpan masterCameraStripeBitmapMinDisplayTime;

        /// <summary>
        /// Compile-time integer used by name for the zoom of the sync LED search picture box
        /// declared below as pictureBox_TraversingCameraSearchSyncLeds.
        /// </summary>
        private const int pictureBox_TraversingCameraSearchSyncLeds_Zoom = 2;
        /// <summary>
        /// Companion constant to the zoom above, named for the radius of the horizontal line
        /// marking a sync LED position in the same picture box.
        /// </summary>
        private const int pictureBox_TraversingCameraSearchSyncLeds_SyncLedPositionHorizontalLineRadius = 5;

        // must be > 1, which is the minimum distance; larger factors reduce GUI flickering
        private const double minDistanceBetweenLineButtonsFactor = 1.5;

        // used to save mouse position; one value per mouse button
        private bool mouseDown;
        /// <summary>
        /// Integer x coordinate that sits next to the mouseDown flag; it is a single value, so it
        /// can describe only one press at a time.
        /// </summary>
        private int mouseDownPositionX;
        /// <summary>
        /// Integer stored next to the mouse-down fields; by name it keeps the left padding in
        /// effect before a change, next to the nqNumericTextBox_LeftPadding control declared below.
        /// </summary>
        private int oldLeftPadding;

        /// <summary>used to remember the number of used pixels in camera image before the GUI window position was moved</summary>
        private int oldStripeWidthNumberOfUsedPixels;

        /// <summary>Enter calibration mode for TC cameras so that captured stripes show sync lines for calibration</summary>
        private bool traversingCameraSyncLEDsCalibrationMode = false;
        /// <summary>
        /// Bitmap implements IDisposable and holds unmanaged GDI+ memory besides the managed
        /// reference.
        /// </summary>
        private Bitmap masterCameraStripeBitmap;                /// <remark> If this is null, this instance has not yet been initialized</remark>  
        /// <summary>
        /// Rectangle is a value type, so this field starts as Rectangle.Empty with X, Y, Width and
        /// Height all 0, the state the trailing remark treats as not yet initialized.
        /// </summary>
        private Rectangle masterCameraStripeBitmapRectangle;      /// <remark> Width and height set to 0 means that this instance has not yet been initialized</remark>  
        /// <summary>
        /// Unsigned 64-bit length stored next to the master stripe bitmap; it starts at 0 and
        /// cannot hold a negative value.
        /// </summary>
        private ulong masterCameraStripeBitmapDataLength;                   

        /// <summary>
        /// Starts at DateTime.MinValue, which lies before any real time; being UTC, it is not
        /// shifted by daylight-saving changes when compared with the minimum display time declared
        /// above.
        /// </summary>
        private DateTime masterCameraStripeBitmapLastDisplayTimeUtc;

        /// <summary> Line 0 for the traverse sense line in TC Debug tab </summary>
        private int TCDebugLine = 0;

        /// <summary>
        /// 64-bit position value that starts at 0; long leaves room for counts far past the
        /// 2,147,483,647 limit of int.
        /// </summary>
        private long lastLineAbsolutePosition;

        /// <summary>
        /// Also a 64-bit value starting at 0, stored next to lastLineAbsolutePosition.
        /// </summary>
        private long lastLineInSequence;

        /// <summary>
        /// Starts false; by name it pairs with the public button butSetDefectOutput declared below.
        /// </summary>
        private bool m_SetDefectOutput = false;

        /// <summary>
        /// Starts false; by name it pairs with the button butSetFinalStopOutput.
        /// </summary>
        private bool m_SetFinalStopOutput = false;

        /// <summary>
        /// Starts false; by name it pairs with the button butSetSlowDownOutput.
        /// </summary>
        private bool m_SetSlowDownOutput = false;

        /// <summary>
        /// Starts false; by name it pairs with the button btnSetInspectionActive declared near the
        /// end of the field list.
        /// </summary>
        private bool m_SetInspectionActiveOutput = false;

        /// <summary>
        /// These four flags all start false, and by name each pairs with one of the tab pages
        /// tabDiagnosis, tabDebug, tabTCDebug and tabWorkflowDebug.
        /// </summary>
        private bool mDiagnosisTabSelected = false;
        private bool mDebugTabSelected = false;
        private bool mTCDebugTabSelected = false;
        private bool mWorkflowDebugTabSelected = false;

        /// <summary>
        /// Compile-time integer constant; as const its value is inlined wherever it is used.
        /// </summary>
        private const int MinMaxOffMinOnDist = 50;

        /// <summary>
        /// Instance field starting false, so every newly created settings window starts without the
        /// flag set.
        /// </summary>
        private bool m_OSKNotStartableAlreadyShown = false;

        private WindowHandle m_defectQueueSettingsID;

        private WindowHandle m_DigitalIOSettingsWindowHandle;

        private ThreadUsageWindow m_ThreadUsageWindow;

        /// <summary>The global logger instance.</summary>
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// In the usual Windows Forms designer layout, this container gathers components that are
        /// not child controls, such as the file, folder and color dialogs declared below, so they
        /// can be disposed together with the form.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// TabControl whose pages are the TabPage fields declared in this class; selectedTabPage
        /// holds one TabPage reference.
        /// </summary>
        private TabControl tabSettings;
        private TabPage tabConfiguration1;
        private TabPage tabDiagnosis;
        /// <summary>
        /// Internal rather than private, so any class in the same assembly can reach this button
        /// directly.
        /// </summary>
        internal Button butRetMain;
        private nqNumericTextBox nqNumericTextBox_StripeOffset;
        private nqNumericTextBox nqNumericTextBox_LeftPadding;
        /// <summary>
        /// Internal like the label below it, so code in the same assembly can reach the backup and
        /// restore controls directly.
        /// </summary>
        internal nqTextButton buttonSettingBackupRestore;
        internal Label labelSettingBackupRestore;
        /// <summary>
        /// Public, so code outside this class can fill or read the camera information list
        /// directly.
        /// </summary>
        public ListBox lbxCameraInfo;
        internal Label lblCameraInfo;
        private TabPage tabConfiguration2;
        private TabPage tabLog;
        private Button butStopLog;
        private Button butStartLog;
        private Button butEmpty;
        /// <summary>
        /// Public list box on the log page; the start, stop, empty and write-file buttons around it
        /// are private.
        /// </summary>
        public ListBox lstDebug;
        private Button butWriteFile;
        /// <summary>
        /// This and the next three _norm check boxes each have an _alt1 counterpart declared
        /// further down with the same base name.
        /// </summary>
        internal nqCheckBox nqCheckBox_EnableUpDownMirror_norm;
        internal nqCheckBox nqCheckBox_EnableLeftRightMirror_norm;
        private nqNumericTextBox nqNumericTextBox_PhysicalStripeHeight;
        internal Label label_StripeParameters;
        private nqNumericTextBox nqNumericTextBox_BlueCorr;
        private nqNumericTextBox nqNumericTextBox_GreenCorr;
        private nqNumericTextBox nqNumericTextBox_RedCorr;
        internal nqCheckBox nqCheckBox_EnableWhiteBalance;
        /// <summary>
        /// Public, like the registration text boxes and the live average button after it, so they
        /// can be reached from outside this class.
        /// </summary>
        public Button butCatchLiveAverageImage;
        internal Label lblRegistration;
        public TextBox tbxRegistrationY;
        public TextBox tbxRegistrationX;
        public Button butLiveAverageImage;
        private TabPage tabLRInspection;
        private nqNumericTextBox nqNumericTextBox_GridY;
        private Label lblGridY;
        /// <summary>
        /// The light tolerance boxes for red, green and blue, together with the color tolerance
        /// boxes below, form the coarse inspection set that the HR-prefixed boxes further down
        /// repeat.
        /// </summary>
        private nqNumericTextBox nqNumericTextBox_LightTolRed;
        private nqNumericTextBox nqNumericTextBox_GridX;
        private Label lblRedTol;
        private Label lblGridX;
        private nqNumericTextBox nqNumericTextBox_LightTolGreen;
        private Label lblGreenTol;
        private nqNumericTextBox nqNumericTextBox_LightTolBlue;
        private Label lblBlueTol;
        private nqNumericTextBox nqNumericTextBox_ColorTolBlue;
        private nqNumericTextBox nqNumericTextBox_ColorTolGreen;
        private nqNumericTextBox nqNumericTextBox_ColorTolRed;
        private nqNumericTextBox nqNumericTextBox_RightPadding;
        private TextBox tbxWidth;
        private Label lblSearchRadius;
        private nqNumericTextBox nqNumericTextBox_DefectsInRadius;
        private nqNumericTextBox nqNumericTextBox_SearchRadius;
        private Label lblDefectsInRadius;
        private TabPage tabPlacement;
        private TabPage tabQLinkRewinder;
        internal Label lblPlacementSettings;
        private nqNumericTextBox nqNumericTextBox_CameraToDefect;
        private Label lblCameraToDefect;
        private nqNumericTextBox nqNumericTextBox_SignalLength;
        private Label lblSignalLength;
        private nqNumericTextBox nqNumericTextBox_ResumeAfterStart;
        private Label lblNoInspectionAfterStart;
        /// <summary>
        /// Public button; by name it pairs with the m_SetDefectOutput flag, as the slow-down and
        /// final-stop buttons pair with their own flags.
        /// </summary>
        public Button butSetDefectOutput;
        internal Label lblBinarySignals;
        public Button butSetSlowDownOutput;
        public Button butSetFinalStopOutput;
        internal Label lblStripeHeight;
        public TextBox tbxStripeHeight;
        internal nqCheckBox nqCheckBox_SoftwareTriggerForStripeCamerasEnabled;
        private TabPage tabLicense;
        private nqComboBox cmbxEdgeEnhancement;
        private nqNumericTextBox nqNumericTextBox_WebMovement;
        private Label lblWebMovement;
        internal Label lblRegistrationControl;
        internal Label lblEdgeEnhancement;
        internal Label label5;
        private nqNumericTextBox nqNumericTextBox_ColorSaturationV;
        private nqNumericTextBox nqNumericTextBox_ColorSaturationU;
        internal Label label4;
        internal Label label6;
        private Label lblCameraToTarget;
        private Label lblDecelTime;
        private Label lblMaxSpeed;
        private PictureBox pbxPlacementSettings;
        private nqNumericTextBox nqNumericTextBox_MaxSpeed;
        private nqNumericTextBox nqNumericTextBox_DecelTime;
        private nqNumericTextBox nqNumericTextBox_CameraToTarget;
        /// <summary>
        /// Rewinder control and defect signal control are two check boxes declared next to the
        /// placement control group box.
        /// </summary>
        private nqCheckBox nqCheckBox_RewinderControl;
        private nqCheckBox nqCheckBox_DefectSignalControl;
        private GroupBox gbxPlacementControl;
        private nqComboBox nqComboBox_Language;
        internal Label lblLanguage;
        private Label lblEncodderOffset;
        private Label lblStripeOffset;
        private Label lblCameraResolution;
        private Label lblPhysicalStripeHeight;
        private nqNumericTextBox nqNumericTextBox_EncoderOffset;
        private Label lblHoldBeforeStop;
        private nqNumericTextBox nqNumericTextBox_HoldBeforeStop;
        internal nqCheckBox nqCheckBox_InvertEncoderDirection_norm;
        internal nqCheckBox nqCheckBox_RotateLiveImage_norm;
        private GroupBox gbxLRDefectSize;
        private nqComboBox nqComboBox_LRInspectionLight;
        private nqComboBox nqComboBox_LRInspectionColor;
        private nqComboBox nqComboBox_LRInspectionDefect;
        private nqComboBox nqComboBox_HRInspectionDefect;
        private nqComboBox nqComboBox_ScanModeInspection;
        private Label lblBlueCol;
        private Label lblGreenCol;
        private Label lblRedCol;
        private GroupBox gbxLRColorTolerance;
        private GroupBox gbxLRLightTolerance;
        private Label lblScanMode;
        private TabPage tabDebug;
        /// <summary>
        /// Public user control on the debug page, so other classes can reach it without going
        /// through this form.
        /// </summary>
        public nqUCDebug UCDebug;
        private TabPage tabHRInspection;
        private GroupBox gbxHRDefectSize;
        private GroupBox gbxHRColorTolerance;
        private GroupBox gbxHRLightTolerance;
        /// <summary>
        /// The HR light tolerance boxes follow the same red, green and blue order as the coarse
        /// ones declared above.
        /// </summary>
        private nqNumericTextBox nqNumericTextBox_HRLightTolRed;
        private nqNumericTextBox nqNumericTextBox_HRLightTolGreen;
        private nqNumericTextBox nqNumericTextBox_HRLightTolBlue;
        private Label lblHRRedTol;
        private Label lblHRGreenTol;
        private Label lblHRBlueTol;
        /// <summary>
        /// HR color tolerance boxes, again in red, green and blue order, matching the coarse color
        /// tolerance boxes.
        /// </summary>
        private nqNumericTextBox nqNumericTextBox_HRColorTolRed;
        private nqNumericTextBox nqNumericTextBox_HRColorTolGreen;
        private nqNumericTextBox nqNumericTextBox_HRColorTolBlue;
        private Label lblHRRedCol;
        private Label lblHRGreenCol;
        private Label lblHRBlueCol;
        private nqComboBox nqComboBox_HRInspectionLight;
        private nqComboBox nqComboBox_HRInspectionColor;
        private nqNumericTextBox nqNumericTextBox_HRDefectSplashLength;
        private Label label_HRDefectSplashLength;
        private nqNumericTextBox nqNumericTextBox_HRDefectMinWidth;
        private nqNumericTextBox nqNumericTextBox_HRDefectMinHeight;
        private Label lblHRDefectMinHeight;
        private Label lblHRDefectMinWidth;
        private GroupBox gbxHRDefectProcessing;
        /// <summary>
        /// The open and snow settings each come as a loops box and a neighbourhood box, four
        /// numeric boxes in all inside the HR defect processing group.
        /// </summary>
        private nqNumericTextBox nqNumericTextBox_HROpenLoops;
        private Label lblHROpenLoops;
        private nqNumericTextBox nqNumericTextBox_HROpenNeighbourhood;
        private Label lblHROpenNeighborhood;
        private nqNumericTextBox nqNumericTextBox_HRSnowLoops;
        private Label lblHRSnowLoops;
        private nqNumericTextBox nqNumericTextBox_HRSnowNeighbourhood;
        private Label lblHRSnowNeighborhood;
        private Label label_CameraSerialNo;
        private Label label_CameraID;
        internal Label label_CameraSelection;
        private nqComboBox nqComboBox_CameraID;
        /// <summary>
        /// Public text boxes for the X and Y fine-tuning values, next to the private check box that
        /// switches the fine tuning.
        /// </summary>
        public TextBox textBox_RegistrationFineTuningY;
        public TextBox textBox_RegistrationFineTuningX;
        private nqCheckBox nqCheckBox_RegistrationFineTuning;
        private Panel panel_DefectSignalAndRewinderControl;
        private PictureBox pictureBox_PlacementControlGray;
        private Label label_PlacementQueueFeatureIsNotLicensed;
        private nqNumericTextBox nqNumericTextBox_MinimumDensityInPercent;
        private Label label_MinimumDensityInPercent;
        private nqCheckBox nqCheckBox_CoarseInspectionEdgeTolerantMode;
        private nqCheckBox nqCheckBox_FineInspectionEdgeTolerantMode;
        private TabPage tabReport;
        private Label label_CompanyName;
        private nqTextButton nqTextButton_CompanyLogoFilePathBrowse;
        private Label label_CompanyLogo;
        private TextBox textBox_AddressLine3;
        private Label label_AddressLine3;
        private TextBox textBox_AddressLine2;
        private Label label_AddressLine2;
        private TextBox textBox_AddressLine1;
        private Label label_AddressLine1;
        private TextBox textBox_CompanyName;
        private Label label_LastOperator;
        private TextBox textBox_MachineNumber;
        private Label label_MachineNumber;
        /// <summary>
        /// A component rather than a control, so it is not placed on a tab page; it sits beside the
        /// company logo path browse button.
        /// </summary>
        private OpenFileDialog openFileDialog_ReportCompanyLogo;
        internal Label label_Customer1;
        internal Label label_Project2;
        internal Label label_Project1;
        internal Label label_SystemSN2;
        internal Label label_SystemSN1;
        internal Label label_Customer2;
        private PictureBox pictureBox_CompanyLogo;
        private Label label_AlarmSignalDuration_s;
        /// <summary>
        /// Numeric box for the alarm signal duration, next to the check box that uses the defect
        /// signal for the alarm.
        /// </summary>
        private nqNumericTextBox nqNumericTextBox_AlarmSignalDuration;
        internal nqCheckBox nqCheckBox_UseDefectSignalForAlarm;
        private Panel panel_UseDefectSignalForAlarm;
        private PictureBox pictureBox__UseDefectSignalForAlarm;
        private nqComboBox nqComboBox_NumberOfFeeds;
        internal Label lblNumberOfFeeds;
        private Label label_CameraPhysicalStripeHeight_mm;
        public TextBox textBox_FineRegistrationPrecision;
        private TabPage tabTraversingCamera1;
        private Label label_TraversingCameraCameraSerialNo;
        private Label label_TraversingCameraCameraResolution_mm;
        private Label label_TraversingCameraLengthOfTraverse_mm;
        private Label label_TraversingCameraMaxPositionX;
        private nqTextButton nqTextButton_TraversingCameraCalibrate;
        private TextBox textBox_TraversingCameraMaxPositionX;
        private TextBox textBox_TraversingCameraLengthOfTraverse_mm;
        private nqNumericTextBox nqNumericTextBox_TraversingCameraCameraResolution_mm;
        private Label label_GlobalStripeOffset;
        private nqNumericTextBox nqNumericTextBox_GlobalStripeOffset;
        internal nqCheckBox nqCheckBox_GainBoost;
        private nqNumericTextBox nqNumericTextBox_MasterGain;
        private Label label_MasterGain;
        internal Label label_CameraGain;
        private Label label_TraversingCameraCameraSelection;
        private Label label_TraversingCameraCalibration;
        private nqNumericTextBox nqNumericTextBox_TraversingCameraFieldOfViewWidth_mm;
        private Label label_TraversingCameraFieldOfViewWidth_mm;
        private nqNumericTextBox nqNumericTextBox_TraversingCameraFieldOfViewHeight_mm;
        private Label label_TraversingCameraFieldOfViewHeight_mm;
        private nqNumericTextBox nqNumericTextBox_TraversingCameraWindowWPFMaxFps;
        private Label label_TraversingCameraWindowWPFMaxFps;
        private TabPage tabRollMapConfiguration;
        internal Label label_RollMapConfiguration;
        private Label label_RollMap_Direction;
        private Label label_RollMap_LaneArrangement;
        private nqComboBox nqComboBox_RollMapLaneArrangement;
        private nqComboBox nqComboBox_RollMapDirection;
        private nqCheckBox nqCheckBox_RollMap_HideWebDisplacement;
        private nqNumericTextBox nqNumericTextBox_RollMap_MinimumVisualDefectSize;
        private Label label_RollMap_MinimumVisualDefectSize;
        private TabPage tabSnapshotRecording;
        internal Label label_SnapshotRecordingConfiguration;
        private nqNumericTextBox nqNumericTextBox_SnapshotRecording_Distance;
        private TextBox textBox_SnapshotRecording_Destination;
        private Label label_SnapshotRecording_Distance;
        private Label label_SnapshotRecording_Destination;
        /// <summary>
        /// Folder dialog component for the snapshot recording destination text box declared just
        /// above it.
        /// </summary>
        private FolderBrowserDialog folderBrowserDialog_RecordingDestination;
        private Label label_SnapshotRecording_Unit;
        private nqComboBox nqComboBox_SnapshotRecording_ImageFileFormat;
        private Label label_SnapshotRecording_ImageFileFormat;
        private TabPage tabTraversingCamera2;
        internal Label label1_TraversingCameraColorSaturationV;
        internal Label label1_TraversingCameraColorSaturationU;
        private nqNumericTextBox nqNumericTextBox_TraversingCameraSyncLedsSearchBrightnessThreshold;
        private Label label_TraversingCameraSyncLedsSearchBrightnessThreshold;
        private Label label_TraversingCameraSyncLedsCurrentStateDetectionBrightnessThreshold;
        private Label label_TraversingCameraSyncLed0;
        /// <summary>
        /// Four sync LEDs, numbered 0 to 3, each get a public up-down pair for Y and X; the min-on,
        /// max-off, threshold and position controls further down repeat that numbering.
        /// </summary>
        public nqNumericUpDown nqNumericTextBox_TraversingCameraSyncLed0Y;
        public nqNumericUpDown nqNumericTextBox_TraversingCameraSyncLed0X;
        private Label label_TraversingCameraSyncLed1;
        public nqNumericUpDown nqNumericTextBox_TraversingCameraSyncLed1Y;
        public nqNumericUpDown nqNumericTextBox_TraversingCameraSyncLed1X;
        private Label label_TraversingCameraSyncLed2;
        public nqNumericUpDown nqNumericTextBox_TraversingCameraSyncLed2Y;
        public nqNumericUpDown nqNumericTextBox_TraversingCameraSyncLed2X;
        private Label label_TraversingCameraSyncLed3;
        private Label label_TraversingCameraSyncLedY;
        private Label label_TraversingCameraSyncLedX;
        public nqNumericUpDown nqNumericTextBox_TraversingCameraSyncLed3Y;
        public nqNumericUpDown nqNumericTextBox_TraversingCameraSyncLed3X;
        private Label label_TraversingCameraSyncLed;
        private nqNumericTextBox nqNumericTextBox_TraversingCameraSyncLedsSearchWidth_mm;
        private Label label_TraversingCameraSyncLedsSearchWidth_mm;
        private nqNumericTextBox nqNumericTextBox_TraversingCameraColorSaturationV;
        private nqNumericTextBox nqNumericTextBox_TraversingCameraColorSaturationU;
        private nqNumericTextBox nqNumericTextBox_TraversingCameraSyncLedsMaxOffVsMinOnBrightnessWeightPercent;
        private Label label_TraversingCameraSyncLedsMaxOffVsMinOnBrightnessWeight;
        private Label label_TraversingCameraSyncLedMinOnBrightness;
        private Label label_TraversingCameraSyncLedMaxOffBrightness;
        /// <summary>
        /// Public text boxes, one per sync LED 0 to 3, for the current state detection brightness
        /// thresholds.
        /// </summary>
        public TextBox textBox_TraversingCameraSyncLed0CurrentStateDetectionBrightnessThreshold;
        public TextBox textBox_TraversingCameraSyncLed1CurrentStateDetectionBrightnessThreshold;
        public TextBox textBox_TraversingCameraSyncLed2CurrentStateDetectionBrightnessThreshold;
        public TextBox textBox_TraversingCameraSyncLed3CurrentStateDetectionBrightnessThreshold;
        /// <summary>
        /// The min-on brightness boxes come first, then the max-off brightness boxes, each in LED
        /// order 0 to 3.
        /// </summary>
        private nqNumericTextBox nqNumericTextBox_TraversingCameraSyncLed0MinOnBrightness;
        private nqNumericTextBox nqNumericTextBox_TraversingCameraSyncLed1MinOnBrightness;
        private nqNumericTextBox nqNumericTextBox_TraversingCameraSyncLed2MinOnBrightness;
        private nqNumericTextBox nqNumericTextBox_TraversingCameraSyncLed3MinOnBrightness;
        private nqNumericTextBox nqNumericTextBox_TraversingCameraSyncLed0MaxOffBrightness;
        private nqNumericTextBox nqNumericTextBox_TraversingCameraSyncLed1MaxOffBrightness;
        private nqNumericTextBox nqNumericTextBox_TraversingCameraSyncLed2MaxOffBrightness;
        private nqNumericTextBox nqNumericTextBox_TraversingCameraSyncLed3MaxOffBrightness;
        private nqNumericTextBox nqNumericTextBox_TraversingCameraSyncLedsSearchStart_mm;
        private Label label_TraversingCameraSyncLedsSearchStart_mm;
        private PictureBox pictureBox_TraversingCameraSearchSyncLeds;
        private Panel panel_TraversingCameraSearchSyncLeds;
        private Label label_TraversingCameraImageStabilizationRegistrationYAndQuality;
        private TextBox textbox_TraversingCameraSyncLedsState;
        private Label label_TraversingCameraSyncLedsStateAndTriggerDifference;
        private TextBox textbox_LastTraversingCameraSyncLedsStateNot0;
        private Button button_TraversingCameraSyncLedsSearchStart;
        private Button button_TraversingCameraSyncLedsSearchEnd;
        private Panel panel_TraversingCameraSyncLedsSearchStartAndEnd;
        private nqCheckBox nqCheckBox_TraversingCameraSyncLedsCalibrationMode;
        internal Label lblAvailableInstructions1;
        internal Label lblAvailableInstructions2;
        internal Label lblInstructions;
        private nqCheckBox nqCheckBox_UseAvx2;
        /// <summary>
        /// One position label per sync LED, numbered 0 to 3 like the up-down pairs above.
        /// </summary>
        private Label label_TraversingCameraSyncLed0Position;
        private Label label_TraversingCameraSyncLed1Position;
        private Label label_TraversingCameraSyncLed2Position;
        private Label label_TraversingCameraSyncLed3Position;
        private nqNumericTextBox nqNumericTextBox_TraversingCameraTraverseResolution_mm;
        private Label label_TraversingCameraTraverseResolution_mm;
        private TextBox textBox_TraversingCameraImageStabilizationRegistrationY;
        private TextBox textBox_TraversingCameraImageStabilizationRegistrationQuality;
        private nqCheckBox nqCheckBox_TraversingCameraSoftwareTriggerEnabled;
        private nqCheckBox nqCheckBox_TraversingCameraUpDownMirror_norm;
        private nqCheckBox nqCheckBox_TraversingCameraLeftRightMirror_norm;
        private nqCheckBox nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalYOrientations_norm;
        internal Label label_BayerFilter;
        internal Label label_StrobeMode;
        private nqComboBox nqComboBox_BayerFilter;
        private nqComboBox nqComboBox_StrobeMode;
        private nqCheckBox nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalXOrientations_norm;
        private Label lblHeightCompensationFactor;
        private nqNumericTextBox nqNumericTextBox_HeightCompensationFactor;
        internal Label label2;
        private nqNumericTextBox nqNumericTextBox_SoftwareTriggerMaxFPS;
        private Label label3;
        /// <summary>
        /// Public numeric box for the traversing camera trigger offset, next to the public button
        /// that sets it.
        /// </summary>
        public nqNumericTextBox nqNumericTextBox_TraversingCameraTriggerOffset;
        public Button butSetTraversingCameraTriggerOffset;
        internal Label label_traversingCameraBayerFilter;
        private nqComboBox nqComboBox_TraversingCameraBayerFilter;
        internal Label label11;
        private nqComboBox nqComboBox_TraversingCameraEdgeEnhancement;
        private Label lblDefectAccumulation;
        private nqNumericTextBox nqNumericTextBox_DefectAccumulation;
        private Panel panel1;
        private Button button_LedRight;
        private Button button_LedLeft;
        private TextBox textBox_TriggerLine;
        private TabPage tabTCDebug;
        private TabPage tabWorkflowDebug;
        private nqNumericTextBox nqNumericTextBox_TriggerOffset_mm;
        private nqNumericTextBox nqNumericTextBox_CylinderLength_mm;
        private Button btnSendTriggerOffset;
        private Button btnSendCylinderLength;
        private Button btnTCDebugRefresh;
        private Panel panel2;
        private TextBox TextBox_TriggerOffset_enc;
        private TextBox TextBox_CylinderLength_enc;
        private Label label15;
        private Label label13;
        private Label label14;
        private Label label12;
        private Label label_HardwareFullResolution;
        private Label label17;
        private Label label16;
        private Label label18;
        /// <summary>
        /// Five bit labels, numbered 0 to 4, on the TC debug page.
        /// </summary>
        private Label lbl_Bit4;
        private Label lbl_Bit3;
        private Label lbl_Bit2;
        private Label lbl_Bit1;
        private Label lbl_Bit0;
        private Label label27;
        private Label label25;
        private Label label23;
        private Label label21;
        private Label label19;
        /// <summary>
        /// Read and write check boxes for I2C, one pair for the traverse side and one for the
        /// master side.
        /// </summary>
        private nqCheckBox nqCheckBox_TraverseI2C_Write;
        private nqCheckBox nqCheckBox_TraverseI2C_Read;
        private nqCheckBox nqCheckBox_MasterI2C_Write;
        private nqCheckBox nqCheckBox_MasterI2C_Read;
        private Label label24;
        private Label label22;
        private Label lbl_I2C_Write;
        private Label lbl_I2C_Read;
        private Label label20;
        private Panel panel3;
        private TextBox tbxTCDebugLog;
        private nqCheckBox nqCheckBox_TCDebugScroll;
        private Label label26;
        private Label label36;
        private Label label35;
        private Label label34;
        private Label label33;
        private Label label32;
        private Label label31;
        private Label label30;
        private Label label44;
        private Label label43;
        private Label label42;
        private Label label41;
        private Label label40;
        private Label label39;
        private Label label38;
        private Label label37;
        private Label label29;
        private Label label28;
        private nqCheckBox nqCheckBox_LEDWarn;
        private nqCheckBox nqCheckBox_SoundModeOn;
        private TabPage tabFilmRecorder;
        private Panel panel4;
        private Button btnSaveSimStream;
        private nqCheckBox nqCheckBox_RecordOptionWrongLedCode;
        private nqCheckBox nqCheckBox_RecordOptionAnyLedCode;
        private nqCheckBox nqCheckBox_RecordSimulationLedCode;
        private nqCheckBox nqCheckBox_RecordLineNumbers;
        private Panel panel5;
        private nqCheckBox nqCheckBox_RecordOptionGoodLedCode;
        private nqTextButton nqTextButton_TraversingCameraStartPositionCalibration;
        internal Label label45;
        internal Label label_TraversingCameraColorSaturation;
        private Label label_TraversingCameraReferenceImageUpdateInterval;
        private nqNumericTextBox nqNumericTextBox_TraversingCameraReferenceImageUpdateInterval;
        internal Label label_TraversingCameraReferenceImage;
        private Label label_WebMovementMax;
        private Label label46;
        private nqCheckBox nqCheckBox_MissingTriggerDetection;
        private Button button_Save1error;
        private Panel panel6;
        private Label label47;
        private Label label48;
        private Button button_Save10error;
        private Label label49;
        private Button button_Generate1error;
        /// <summary>
        /// Public up-down for the number of missing triggers, next to the missing trigger detection
        /// check box and the buttons that save one or ten errors and generate one.
        /// </summary>
        public nqNumericUpDown nqNumericUpDown_NumberOfMissingTriggerAsEmergencyError;
        private Panel panel7;
        private Label label50;
        private TabPage tabDistanceMonitoring;
        private Label labelDistanceMonitoringMaxNumberOfZones;
        private nqNumericTextBox nqNumericTextBoxDistanceMonitoringMaxNumberOfZones;
        private Label labelMaximumNumberOfPixelsPerProcessingLine;
        private nqNumericTextBox nqNumericTextBoxDistanceMonitoringMaximumNumberOfPixelsPerProcessingLine;
        private Label labelDistanceMonitoringMaximumNumberOfLines;
        private nqNumericTextBox nqNumericTextBoxDistanceMonitoringMaximumNumberOfLines;
        private Label labelDistanceMonitoringInitialNumberOfProcessingLinesPerMeasurement;
        private nqNumericTextBox nqNumericTextBoxDistanceMonitoringInitialNumberOfProcessingLinesPerMeasurement;
        private Label labelDistanceMonitoringInitialNumberOfPixelsPerProcessingLine;
        private nqNumericTextBox nqNumericTextBoxDistanceMonitoringInitialNumberOfPixelsPerProcessingLine;
        private Label labelDistanceMonitoringMinimumGradientPerEdgePixel;
        private nqNumericTextBox nqNumericTextBoxDistanceMonitoringMinimumGradientPerEdgePixel;
        private nqComboBox nqComboBoxDistanceMonitoringFilter;
        internal Label labelDistanceMonitoringFilter;
        private Label labelDistanceMonitoringProcessingAreaTransparency;
        private nqNumericTextBox nqNumericTextBoxDistanceMonitoringProcessingAreaTransparency;
        private nqColorComboBox nqComboBoxDistanceMonitoringProcessingAreaColor;
        internal Label labelDistanceMonitoringProcessingAreaColor;
        internal Label label51;
        private nqNumericTextBox nqNumericTextBox_Waste_SampleDistance;
        private nqNumericTextBox nqNumericTextBox_Waste_ActivationCount;
        private Label label_Waste_SampleDistance;
        private Label label_Waste_ActivationCount;
        private TabPage tabDMDebug;
        private nqCheckBox nqCheckBoxDMDebugDisableMeasurement;
        private nqCheckBox nqCheckBoxDMDebugHideResults;
        private nqCheckBox nqCheckBoxDMDebugDisableInspection;
        private nqCheckBox nqCheckBoxShowGrayValueProfileInEditor;
        private nqComboBox nqComboBoxDistanceMonitoringProtocolEntryFrequency;
        internal Label labelDistanceMonitoringProtocolEntryFrequency;
        private nqComboBox nqComboBoxDistanceMonitoringSkipMeasurements;
        internal Label labelDistanceMonitoringSkipMeasurements;
        /// <summary>
        /// The _alt1 counterparts of the four _norm mirror, rotate and encoder direction check
        /// boxes declared above.
        /// </summary>
        internal nqCheckBox nqCheckBox_InvertEncoderDirection_alt1;
        internal nqCheckBox nqCheckBox_RotateLiveImage_alt1;
        internal nqCheckBox nqCheckBox_EnableUpDownMirror_alt1;
        internal nqCheckBox nqCheckBox_EnableLeftRightMirror_alt1;
        /// <summary>
        /// Check box named for the alt1 web viewing, next to the four labels that head the _norm
        /// and _alt1 rows.
        /// </summary>
        private nqCheckBox nqCheckBox_HasAlt1WebViewing;
        internal Label lblInverEncoderDirection;
        internal Label lblRotateLiveImage;
        internal Label lblMirrorUpDown;
        internal Label lblMirrorLeftRight;
        private Label lblPlacementOffset;
        private nqNumericTextBox nqNumericTextBox_PlacementOffset;
        internal Label label52;
        internal Label label53;
        internal Label label54;
        internal Label label55;
        /// <summary>
        /// The _alt1 counterparts of the traversing camera orientation and mirror check boxes that
        /// end in _norm above.
        /// </summary>
        private nqCheckBox nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalXOrientations_alt1;
        private nqCheckBox nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalYOrientations_alt1;
        private nqCheckBox nqCheckBox_TraversingCameraUpDownMirror_alt1;
        private nqCheckBox nqCheckBox_TraversingCameraLeftRightMirror_alt1;
        internal Label lblAvailableCoresThreads;
        public TextBox tbxAvailableCoresThreads;
        private TabPage tabZoneProcessing;
        /// <summary>
        /// This group and the secondary group below repeat the fields of gbxHRDefectSize with a
        /// Matrix or Secondary suffix: minimum density, defect combo, splash length and minimum
        /// width and height.
        /// </summary>
        private GroupBox gbxHRDefectSizeMatrix;
        private nqNumericTextBox nqNumericTextBox_MinimumDensityInPercentMatrix;
        private Label label_MinimumDensityInPercentMatrix;
        private nqComboBox nqComboBox_HRMatrixInspectionDefect;
        private nqNumericTextBox nqNumericTextBox_HRDefectSplashLengthMatrix;
        private Label label_HRDefectSplashLengthMatrix;
        private nqNumericTextBox nqNumericTextBox_HRDefectMinWidthMatrix;
        private nqNumericTextBox nqNumericTextBox_HRDefectMinHeightMatrix;
        private Label lblHRDefectMinHeightMatrix;
        private Label lblHRDefectMinWidthMatrix;
        private GroupBox gbxHRDefectSizeSecondary;
        private nqNumericTextBox nqNumericTextBox_MinimumDensityInPercentSecondary;
        private Label label_MinimumDensityInPercentSecondary;
        private nqComboBox nqComboBox_HRSecondaryInspectionDefect;
        private nqNumericTextBox nqNumericTextBox_HRDefectSplashLengthSecondary;
        private Label label_HRDefectSplashLengthSecondary;
        private nqNumericTextBox nqNumericTextBox_HRDefectMinWidthSecondary;
        private nqNumericTextBox nqNumericTextBox_HRDefectMinHeightSecondary;
        private Label lblHRDefectMinHeightSecondary;
        private Label lblHRDefectMinWidthSecondary;
        private GroupBox groupBox_AutoMatrixDetection;
        /// <summary>
        /// Threshold for the auto matrix detection group, which also holds the enable, lane
        /// detection, label top correction, expansion, filling-hole and shrink settings.
        /// </summary>
        private nqNumericTextBox nqNumericTextBox_AutoMatrixThreshold;
        private Label label_AutoMatrixThreshold;
        private Label label_AutoMatrixExpansionSize;
        private Label label_AutoMatrixFillingHoleSize;
        private nqCheckBox nqCheckBox_AutoMatrixEnabled;
        private nqCheckBox nqCheckBox_AutoMatrixLaneDetection;
        private nqCheckBox nqCheckBox_AutoMatrixLabelTopCorrection;
        internal Label lblWonLabelsByAcceptedErrors;
        internal Label lblWorkflowCounters;
        internal Label lblLostLabelsInWasteSpace;
        internal Label lblTotalLostWonLabels;
        public TextBox tbxAbsoluteWonLabelsByAcceptedErrors;
        public TextBox tbxAbsoluteTotalLostWonLabels;
        public TextBox tbxAbsoluteLostLabelsInWasteSpace;
        private Button btnWorkflowDebugRefresh;
        internal nqCheckBox nqCheckBoxUseGraphicalQueue;
        private nqComboBox nqComboBox_AutoMatrixFillingHoleSize;
        private nqComboBox nqComboBox_AutoMatrixExpansionSize;
        private nqCheckBox nqCheckBox_AutoMatrixShrink;
        private nqNumericTextBox nqNumericTextBox_RollMap_MinimumUpdateInterval;
        private Label label_RollMap_MinimumUpdateInterval;
        private nqComboBox nqComboBox_AutoMatrixDetectionMethod;
        private Label label_AutoMatrixDetectionMethod;
        /// <summary>
        /// Group for the magic wand tool, with filling hole size, expansion size, shrink and
        /// threshold controls.
        /// </summary>
        private GroupBox groupBox_MagicWandTool;
        private nqComboBox nqComboBox_MagicWandFillingHoleSize;
        private Label label_MagicWandFillingHoleSize;
        private nqCheckBox nqCheckBox_MagicWandShrink;
        private nqComboBox nqComboBox_MagicWandExpansionSize;
        private nqComboBox nqComboBox1;
        private Label label_MagicWandExpansionSize;
        private GroupBox gbxRewinderRollmap;
        private nqNumericTextBox nqNumericTextBox_RetrospectRatio;
        private Label lblRollMapRetrospectRatio;
        private nqNumericTextBox nqNumericTextBox_MagicWandThreshold;
        private Label label_MagicWandThreshold;
        private nqCheckBox cbStoreSamples;
        internal nqCheckBox nqCheckBox_LoadInverted;
        /// <summary>
        /// ElementHost is the Windows Forms control that hosts a WPF element; here it sits beside
        /// the WPF view declared on the next line.
        /// </summary>
        private ElementHost elementHost;
        private RollTicketSourcesView rollTicketSourcesView;
        private TabPage tabQLink;
        internal nqCheckBox nqCheckBoxRollInfoInputModeBarcode;
        internal nqCheckBox nqCheckBoxShutdownNAS;
        private nqComboBox nqComboBox_PlacementDefectMode;
        internal Label label56;
        private Panel panel_PlacementDefectMode;
        private Label label57;
        private Label labelLicenseID;
        /// <summary>
        /// Two more WPF hosts, paired by declaration order with the roll info input control and the
        /// archiver settings view declared just after them.
        /// </summary>
        private ElementHost elementHost3;
        private ElementHost elementHost2;
        private QLinkRollInfoInputControl qLinkInputParserControl1;
        private QLinkArchiverSettingsView qLinkArchiverSettingsView2;
        private nqNumericTextBox nqNumericTextBox_BlackLevelOffset;
        private Label label_BlackLevelOffset;
        internal Label label58;
        private nqComboBox nqComboBox_AutoMatrixDetectionZoneType;
        private Label label_AutoMatrixDetectionZoneType;
        private Panel panel_AutoMatrixDetection;
        internal nqCheckBox nqCheckBox_BlackLevelAuto;
        private Label label_BlackLevelDefaultOffset;
        private GroupBox gbxRewinderPlacement_Enhanced;
        private nqNumericTextBox nqNumericTextBox_WorkflowToWasteOffset;
        private Label labelWorkflowToWasteOffset;
        private nqCheckBox nqCheckBox_IconizeOnInspectionOff;
        internal Label label59;
        private TextBox textBoxPressName;
        private GroupBox groupBoxQLinkNAS;
        internal Label label61;
        internal Label labelQLinkName;
        internal Label labelQLinkMAC;
        internal Label labelQLinkIP;
        private Panel panelQLink;
        internal nqCheckBox nqCheckBoxNasInUse;
        private Panel panelQLinkArchiving;
        internal Label label_EVRegistration;
        private nqNumericTextBox nqNumericTextBox_EVRegistrationProportional;
        private Label label60;
        internal nqCheckBox nqCheckBoxRollInfoInputModeText;
        private Label label62;
        private nqComboBox nqComboBox2;
        private nqCheckBox cbxCombineStripes;
        private Label label_GlobalStripeOffsetTC2;
        private nqNumericTextBox nqNumericTextBox_GlobalStripeOffsetTC2;
        private nqComboBox nqComboBox_ScanModeInspectionTC2;
        private Label label_ScanModeTC2;
        internal Label label_StripeParametersTC2;
        private nqCheckBox nqCheckBox_TraversingCameraUseSensor;
        internal nqCheckBox nqCheckBoxUseJobsManagement;
        internal nqCheckBox nqCheckBoxGroupingEnabled;
        internal nqCheckBox nqCheckBoxFilterEnabled;
        private GroupBox groupBox1;
        /// <summary>
        /// Averaging settings: repeat count, erosion and dilation, switched by the averaging
        /// enabled check box declared further down.
        /// </summary>
        private nqNumericTextBox nqNumericTextBox_AveragingRepeatCount;
        private Label label66;
        private Label label64;
        private Label label63;
        private Label label64a;
        private Label label63a;
        private nqNumericTextBox nqNumericTextBox_AveragingErosion;
        private nqNumericTextBox nqNumericTextBox_AveragingDilation;
        private GroupBox groupBoxRollManagement;
        private nqNumericTextBox nqNumericTextBox_slowDownOvershoot;
        private nqNumericTextBox nqNumericTextBox_slowDownSpeed;
        private nqCheckBox nqCheckBox24V8;
        private nqCheckBox nqCheckBoxInspectionFeatureSaveDebugImages;
        internal nqCheckBox nqCheckBoxStopForInspection;
        private GroupBox groupBox_WasteConfig;
        private nqCheckBox nqCheckBox_mapAll;
        private Panel panel_Saturation;
        internal Label label68;
        private nqNumericTextBox nqNumericTextBox_ColorSaturation;
        private Panel panel_SaturationUV;
        private nqCheckBox nqCheckBox_AveragingEnabled;
        private GroupBox groupBoxWasteDetection;
        private Label labelWasteDetectionThresholdMeasurementValue;
        private nqNumericTextBox nqNumericTextBoxWasteDetectionThreshold;
        private Label labelWasteDetectionThresholdMeasurement;
        private Label labelWasteDetectionThreshold;
        private Label labelCameraSerialNo;
        private Label labelTraversingCameraSerialNo;
        internal nqCheckBox nqCheckBox_ShowWasteMarker;
        internal nqCheckBox nqCheckBox_ShowCameraTemperature;
        private GroupBox groupBox_OverloadHandler;
        /// <summary>
        /// Buffer limit and check rate are the two numeric boxes of the overload handler group.
        /// </summary>
        private nqNumericTextBox nqNumericTextBox_OverloadBufferLimit;
        internal Label label65;
        private Panel panel_OverloadBufferLimit;
        internal Label label67;
        internal Label label69;
        private nqNumericTextBox nqNumericTextBox_OverloadCheckRate;
        private nqCheckBox nqCheckBox_RecorderStartLiveRecording;
        internal Label label_RecorderMode;
        private nqComboBox nqComboBox_RecorderMode;
        private TabPage tabPdfPage;
        private nqCheckBox cbxPdfCompareOnInspectionStart;
        private nqCheckBox cbxPdfComparisonRequiredBeforeInspection;
        private nqCheckBox cbxPdfConfirmation;
        private TextBox txtPdfDirectory;
        private Label lblPdfDirectory;
        private TextBox txtPdfBarcodeFormat;
        private Label lblPdfBarcodeFormat;
        private TextBox txtPdfReportDirectory;
        private Label lblPdfReportDirectory;
        private nqCheckBox cbxPdfLoadFromBarcode;
        private TextBox txtPdfBarcodeSubstitution;
        private Label lblPdfSubstitution;
        private TextBox txtPdfBarcodeResult;
        private Label lblPdfBarcodeResult;
        private TextBox txtPdfFBarcodeSample;
        private Label lblPdfBarcodeSample;
        private nqCheckBox cbxPdfUseBarcodeReader;
        private GroupBox groupBox_CameraAoi;
        private Label label_Aoi;
        private Label label_AoiExpansion;
        private Label label_AoiStartOffset;
        private nqNumericTextBox nqNumericTextBox_AoiExpansion;
        private nqNumericTextBox nqNumericTextBox_AoiStartOffset;
        private Label lblPlacementOffsetDefect;
        private nqNumericTextBox nqNumericTextBox_PlacementOffsetDefect;
        private Label labelDistanceMonitoringIconBasedUpsampleRate;
        private nqComboBox nqComboBoxDistanceMonitoringIconBasedUpsampleRate;
        private Label labelDistanceMonitoringWarningOnSampleRateChange;
        private nqComboBox nqComboBoxPdfReportDefectSize;
        private Label label70;
        internal nqCheckBox nqCheckBoxGroupByJobName;
        private Label lblTeachDilation;
        private nqNumericTextBox txtTeachDilation;
        private nqCheckBox cbxTeaching;
        private Label label71;
        private nqNumericTextBox nqNumericTextBox_RecordNumRepeats;
        private GroupBox groupBox_IconBasedMeasurement;
        private nqCheckBox nqCheckBox_UseSquareBasedRegistration;
        private GroupBox groupBox_SizeClassification;
        private nqCheckBox cbxUseAbsoluteSize;
        /// <summary>
        /// Large and medium size factors for fine inspection; the boxes with a Coarse suffix below
        /// repeat them for coarse inspection.
        /// </summary>
        private nqNumericTextBox nqNumericTextBox_LargeSizeFactor;
        private nqNumericTextBox nqNumericTextBox_MediumSizeFactor;
        private Label labelMediumSize;
        private Label labelLargeSize;
        private GroupBox groupBox2;
        private nqCheckBox nqCheckBox_UseAbsoluteSizeCoarse;
        private nqNumericTextBox nqNumericTextBox_LargeSizeFactorCoarse;
        private nqNumericTextBox nqNumericTextBox_MediumSizeFactorCoarse;
        private Label label72;
        private Label label73;
        private nqCheckBox cbxDefectAreas;
        internal nqCheckBox cbxTakeLastReportName;
        private TextBox txtController;
        private nqCheckBox nqCheckBoxUseSSDX;
        internal Label labelUseSquares;
        private nqCheckBox nqCheckBoxUseSSDY;
        internal Label labelUseSSDX;
        internal Label labelUseSSDY;
        internal nqCheckBox nqCheckBoxCreateInMakeReady;
        private Label lblCameraResolution_Value;
        private nqCheckBox cbxAutoMatrixBoundaryDetection;
        internal nqCheckBox cbxSteadyWasteSignal;
        private nqCheckBox cbxAskToCreateAndShowPdfReport;
        public Button btnDumpQueues;
        private Button btnPharmaSettings;
        internal nqCheckBox cbxRollRenaming;
        internal nqCheckBox cbxSpliceOnRenameRoll;
        private nqNumericTextBox txtSynchronizationPosition;
        private Label lblSyncOffset;
        private nqCheckBox cbxConfirmationRequired;
        private Label lblAutoSaveUnits;
        private nqNumericTextBox txtAutoSaveIntervalMinutes;
        private nqCheckBox cbxAutoSaveRollmap;
        public Button btnAdditionalMeasures;
        internal nqCheckBox cbxRollNumber;
        internal Label lblBlobFilterThreads;
        private nqNumericTextBox txtBlobFilterThreads;
        internal nqCheckBox cbxCreateAutoWasteSignals;
        public Button btnSetInspectionActive;
        internal nqCheckBox nqCheckBox_StoreCsvResultsForDefaultJob;
        private Button buttonTextInspectionSettings;
        private Label lblMinSlowDownDistance;
        private nqNumericTextBox txtMinSlowDownDistance;
        internal nqCheckBox cbxShowDefectOnTarget;
        private Label lblReplacementPDF;
        private nqCheckBox cbxMultipleValidations;
        private Panel panel_Gain;
        internal nqCheckBox cbxAllowPaddingChange;
        internal nqTextButton btnExtendedSettings;
        internal Label lblExtendedSettings;
        private Panel panelFillLiveColor;
        private nqCheckBox nqCheckBoxLiveFillColor;
        /// <summary>
        /// Color dialog component, declared next to the live fill color panel and check box.
        /// </summary>
        private ColorDialog colorDialog1;
        private Panel panelGainVision;
        private nqNumericTextBox numericTextBoxVisionGain;
        private Label labelDigitalGain;
        internal Label labelVisionGain;
        private Label labelDigitalGainRange;
        private Panel panelWhiteBalance;
        private PictureBox pictureBox4;
        private PictureBox pictureBox3;
        private PictureBox pictureBox2;
        private PictureBox pictureBox1;
        private GroupBox groupBoxCoarseRegistrationLimits;
        internal Label labelHistoYLimitBottom;
        /// <summary>
        /// Bottom and top histogram Y limits, in the coarse registration limits group next to the X
        /// and Y enable check boxes.
        /// </summary>
        private nqNumericTextBox nqNumericTextBoxHistoYLimitBottom;
        internal Label labelHistoYLimitTop;
        private nqNumericTextBox nqNumericTextBoxHistoYLimitTop;
        /// <summary>
        /// Chart control from the Windows Forms DataVisualization library, named for the braking
        /// curve and placed next to the calibrate-curve button.
        /// </summary>
        private Chart chartBrakingCurve;
        private PictureBox butShowCalibration;
        private Panel panelCurve;
        private Button butCalibrateCurve;
        private Button buttonSaveCameraConfig;
        internal Label labelCoarseRegEnable;
        internal Label labelCoarseRegLimits;
        private nqCheckBox nqCheckBoxCoarseRegEnableX;
        private nqCheckBox nqCheckBoxCoarseRegEnableY;
        internal Label labelCoarseRegEnableX;
        internal Label labelCoarseRegEnableY;
        public Button btnThreads;
        private Button btnDigitalIOSettings;
        private Label label1;
        private Label label8;
        private Label label7;
        private Label lblRewindHandling;
        private nqComboBox cbxRewindHandling;
        private nqComboBox cbAutoWaste;
        private GroupBox groupBox3;
        private nqComboBox nqComboBoxEnhancedInspection;
        private Label labelClearLabelInspection;
        private nqCheckBox cbxMirrorLaneNumbers;
        internal nqCheckBox cbxSingleLaneProcessing;
        private nqNumericTextBox txtAutowasteSkipCount;
        private Label lblAutowasteSkipCount;
        /// <summary>
        /// Internal text button, so code in the same assembly can reach the save action directly.
        /// </summary>
        internal nqTextButton btnSave;
        internal Label label9;
        private nqCheckBox cbxAutoCreateReport;
        private nqComboBox cbOperator;
        internal nqTextButton btnManualArchiving;
        public Button btnVerifyPDFCalibration;
        internal nqCheckBox cbxUseInspectionActive;
        private TabPage tabQLinkNetCounter;
        private GroupBox gbxNetCounterAbsolute;
        private nqComboBox cbxNetCounterMode;
        private Label lblNetCounterMode;
        private GroupBox gbxNetCounterRelative;
        private nqNumericTextBox tbWasteLimitRelative;
        private Label label75;
        private nqNumericTextBox tbGoodLimitRelative;
        private Label label76;
        private nqNumericTextBox tbWasteLimitAbsolute;
        private Label label74;
        private nqNumericTextBox tbGoodLimitAbsolute;
        private Label label10;
        private Label label78;
        private Label label77;
        /// <summary>
        /// Net counter check boxes are grouped by scope: slitter order, slitter lanes, slitter roll
        /// and press roll, each offering a similar choice of labels, repeats, lengths, defects and
        /// defect rate.
        /// </summary>
        internal nqCheckBox cbxSlitterNetCounterOrderLengthTotal;
        internal nqCheckBox cbxSlitterNetCounterOrderLabels;
        internal nqCheckBox cbxSlitterNetCounterOrderRepeats;
        private Panel pNetCounterCountMode;
        internal nqCheckBox cbxSlitterNetCounterOrderDefectRate;
        internal nqCheckBox cbxSlitterNetCounterOrderLengthNet;
        private GroupBox gbxSlitterLaneCounters;
        private GroupBox groupBox6;
        internal nqCheckBox cbxSlitterNetCounterLanesLengthNet;
        internal nqCheckBox cbxSlitterNetCounterLanesLabels;
        internal nqCheckBox cbxSlitterNetCounterLanesLengthTotal;
        internal nqCheckBox cbxSlitterNetCounterLanesDefects;
        internal nqCheckBox cbxSlitterNetCounterLanesDefectRate;
        private GroupBox gbxSlitterOrderCounter;
        private GroupBox gbxSlitterRollCounter;
        internal nqCheckBox cbxSlitterNetCounterRollRepeats;
        internal nqCheckBox cbxSlitterNetCounterRollLengthNet;
        internal nqCheckBox cbxSlitterNetCounterRollLabels;
        internal nqCheckBox cbxSlitterNetCounterRollLengthTotal;
        internal nqCheckBox cbxSlitterNetCounterRollDefectRate;
        internal nqCheckBox cbxSlitterNetCounterRollDefects;
        private GroupBox gbxPressRollCounter;
        internal nqCheckBox cbxPressNetCounterRepeats;
        internal nqCheckBox cbxPressNetCounterLengthNet;
        internal nqCheckBox cbxPressNetCounterLabels;
        internal nqCheckBox cbxPressNetCounterLengthTotal;
        internal nqCheckBox cbxPressNetCounterDefectRate;
        internal nqCheckBox cbxPressNetCounterDefects;
        /// <summary>
        /// List view for licenses with the two column headers declared next, one for the license
        /// and one for its validity.
        /// </summary>
        private ListView lvLicenses;
        private ColumnHeader chLicense;
        private ColumnHeader chLicenseValidity;
        /// <summary>
        /// Internal buttons for lowering and raising the height compensation, next to the numeric
        /// box nqNumericTextBox_HeightCompensationFactor declared above.
        /// </summary>
        internal nqTextButton btnDecreaseHeightCompensation;
        internal nqTextButton btnIncreaseHeightCompensation;
        /// <summary>
        /// The timings of the diagnosis tab, filled by the main window while DiagnosisUpdateable
        /// (stripe, GUI frame, histogram, fine registration, inspection, thread frame time, line
        /// lag) or FITimingUpdateable (the min/max and detect-defects steps of the inspection, and
        /// the filter details on UCFITimingDetails1) is true.
        /// </summary>
        public TextBox tbxStripeTimeMin;
        /// <summary>
        /// Each timing comes as a triple of Min, Average and Max boxes, in that order, all public
        /// so the main window can write them directly.
        /// </summary>
        public TextBox textBox_stripeTimeAverage;
        public TextBox tbxStripeTimeMax;
        public TextBox tbxGUIFrameTimeMin;
        public TextBox textBox_GUIFrameTimeAverage;
        public TextBox tbxGUIFrameTimeMax;
        public TextBox tbxHistogramTimeMin;
        public TextBox textBox_histogramTimeAverage;
        public TextBox tbxHistogramTimeMax;
        public TextBox textBox_registrationFineTuningTimeMin;
        public TextBox textBox_registrationFineTuningTimeAverage;
        public TextBox textBox_registrationFineTuningTimeMax;
        public TextBox textBox_InspectionMin;
        public TextBox textBox_InspectionAverage;
        public TextBox textBox_InspectionMax;
        public TextBox tbxThreadFrametimeMin;
        public TextBox textBox_threadFrametimeAverage;
        public TextBox tbxThreadFrametimeMax;
        public TextBox textBox_lineLagMin;
        public TextBox textBox_lineLagAverage;
        public TextBox textBox_lineLagMax;
        /// <summary>
        /// First FiMM group: six triples, for Blur, Split, MinMax, Erode, Dilate and Sum, the last
        /// one named Sum.
        /// </summary>
        public TextBox tbxFiMMBlurTimeMin;
        public TextBox tbxFiMMBlurTimeAvg;
        public TextBox tbxFiMMBlurTimeMax;
        public TextBox tbxFiMMSplitTimeMin;
        public TextBox tbxFiMMSplitTimeAvg;
        public TextBox tbxFiMMSplitTimeMax;
        public TextBox tbxFiMMMinMaxTimeMin;
        public TextBox tbxFiMMMinMaxTimeAvg;
        public TextBox tbxFiMMMinMaxTimeMax;
        public TextBox tbxFiMMErodeTimeMin;
        public TextBox tbxFiMMErodeTimeAvg;
        public TextBox tbxFiMMErodeTimeMax;
        public TextBox tbxFiMMDilateTimeMin;
        public TextBox tbxFiMMDilateTimeAvg;
        public TextBox tbxFiMMDilateTimeMax;
        public TextBox tbxFiMMSumTimeMin;
        public TextBox tbxFiMMSumTimeAvg;
        public TextBox tbxFiMMSumTimeMax;
        /// <summary>
        /// FiDD group: six triples, for Compare, Morph, LaneMask, BlobFilter, ErrorAssign and Sum,
        /// in the same Min, Avg, Max order.
        /// </summary>
        public TextBox tbxFiDDCompareTimeMin;
        public TextBox tbxFiDDCompareTimeAvg;
        public TextBox tbxFiDDCompareTimeMax;
        public TextBox tbxFiDDMorphTimeMin;
        public TextBox tbxFiDDMorphTimeAvg;
        public TextBox tbxFiDDMorphTimeMax;
        public TextBox tbxFiDDLaneMaskTimeMin;
        public TextBox tbxFiDDLaneMaskTimeAvg;
        public TextBox tbxFiDDLaneMaskTimeMax;
        public TextBox tbxFiDDBlobFilterTimeMin;
        public TextBox tbxFiDDBlobFilterTimeAvg;
        public TextBox tbxFiDDBlobFilterTimeMax;
        public TextBox tbxFiDDErrorAssignTimeMin;
        public TextBox tbxFiDDErrorAssignTimeAvg;
        public TextBox tbxFiDDErrorAssignTimeMax;
        public TextBox tbxFiDDSumTimeMin;
        public TextBox tbxFiDDSumTimeAvg;
        public TextBox tbxFiDDSumTimeMax;
        /// <summary>
        /// Public user control that holds the filter timing details mentioned in the summary above.
        /// </summary>
        public nqFITimingDetails UCFITimingDetails1;
        /// <summary>
        /// Sizing defect tab: when checked, a padding change goes into the repeat configuration at run
        /// time; otherwise the cameras capture their full width.
        /// </summary>
        internal nqCheckBox nqCheckBox_RepeatInspection;
    }
}
