using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using System.Collections.Generic;
using System.Windows.Interop;
using System.Linq;

using TubeContracts;
using TubeContracts.Configuration;
using TubeContracts.Structs;

using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.QLink.UI;

using Brilato.Core;
using Brilato.Core.ExtensionManager;
using Brilato.Core.ImageProcessing;


using TubeForms;


using TubeSystem;
using TubeSystem.Objects;

using TubeWpfControls;
using TubeWpfControls.DefectQueue;
using TubeWpfControls.SimulationTools;
using TubeWpfControls.Workflow;



using TubeHardware;

using TubeRecorder.DefectFile;


using TubeUpdate;

using TubeUtilities;


using Native;
using JalbeNix.ServiceRegistry;

using Brilato.Core.SystemSettings;
using Brilato.Core.SystemSettings.QLink;
using TubeResources;
using TubeControls;
using ImageUI;

namespace TubeScan
{
  /// <summary>
  /// The TUBESCAN main window.
  /// </summary>
  public partial class TubeScanMain : Form, nqIHardwareInfo
  {
    /// <summary>
    /// These two fields hold the last and current lane state as unsigned 32-bit values.
    /// </summary>
    private uint lastActiveLanesState = 0;
    private uint currentActiveLanesState = 0;

    private bool workflowHasLaneInformations = false;
    private bool inspectionActive = false;

        private WorkflowNetCounterButtonViewState currentWorkflowNetCounterButtonViewState = WorkflowNetCounterButtonViewState.NotShown;
    #region Static side.
    /// <summary> Holds the DefectPresentersRegistrarInstance singleton instance. </summary>
    protected static nqDefectPresentersRegistrar mDefectPresentersRegistrarInstance;

    /// <summary> Holds the BookmarksPresentersRegistrarInstance singleton instance. </summary>
    protected static nqBookmarksPresentersRegistrar mBookmarksPresentersRegistrarInstance;

    /// <summary>
    /// A bitmask that signals defects in all lanes.
    /// </summary>
    private const uint defectSignalMaskAllLanes = 0xFFFFFFFF;
    /// <summary> Fast rough comparison of 2 images. </summary>
    private Brilato.Core.nqFastNcc64x64 fastNcc64x64;
    /// <summary> The N CCoffsets xy. </summary>
    private int[,] mNCCoffsetsXY;
    /// <summary> The apply blur 3x3. </summary>
    private bool applyBlur3x3;
    /// <summary> The compare minimum maximum live to ref. </summary>
    private bool compareMinMaxLiveToRef;
    /// <summary> The compare minimum maximum reference to live. </summary>
    private bool compareMinMaxRefToLive;
    /// <summary> The combined analyzing. </summary>
    private bool combinedAnalyze;
    private nqFineInspection fineInspection;
    /// <summary> Indicates if an inspection database has been backed up and for which repeat.
    ///           If identical to currently added repeat number, an further backup is prohibited. </summary>
    /// <value> The last repeat number of reference image since last program reset. </value>
    private int? lastRepeatNumberOfReferenceImageSinceLastProgramReset = null;
    /// <summary> The last strobe window image source. </summary>
    private StrobeWindowImageSource lastStrobeWindowImageSource = StrobeWindowImageSource.Invalid;


    /// <summary> Instrumentation of min/max image creation. </summary>
    private nqFineInspection.TimeProfileCreateMinMax profileMM;

    /// <summary> Instrumentation of defect detection. </summary>
    private nqFineInspection.TimeProfileDefectDetect profileDD;
    #endregion

    private long sequence_StripedBitmapRingBufferSnapshot_TopLine_Repeat = 0;
    private int sequence_StripedBitmapRingBufferSnapshot_TopLine_LedCode = 0;

    /// <summary> Cached rows value (mGD.Settings.RepeatLength) at last snapshot, for
    ///           the live view display (live view uses the snapshot). </summary>
    private int sequence_RowsInUse;

    /// <summary> The measurement zone font. </summary>
    private Font fontMeasurementZone = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));

    /// <summary> The pen measurement zone. </summary>
    private Pen penMeasurementZone = new Pen(Color.FromArgb(128, 128, 255, 128));

    /// <summary>
    ///   The last snapshot of live view used for displaying the buffer. */
    /// .
    /// </summary>
    private ExclusiveNativeSnapshootBuffer lastDefaultView_stripedBitmapRingBufferSnapshot = null;

    /// <summary> The last default view GD production registration x coordinate region x. </summary>
    private int lastDefaultView_GD_Production_RegistrationXY_RegX = 0;

    /// <summary> Indicates the rangw of the lines that were last displayed */
    /// .
    /// </summary>
    private long lastDefaultView_firstLineToShow = 0;
    /// <summary> The last default view height to show. </summary>
    private long lastDefaultView_heightToShow = 0;

    /// <summary>
    ///   Number of errors that had some effect on the reference image, reset when a new reference image is generated. 
    ///   Buffer underrun and overrun are not included.
    /// </summary> 
    private int referenceImageExceptionCounter = 0;

    /// <summary>
    ///   Number of emergency errors, when it hits zero a won't not be regenerated.
    /// </summary>
    private int emergencyErrorCounter = 0;

    private int previousRegistrationX = 0;
    private Int64 previousTopLine = 0;

    #region Reference image creation.
    /// <summary> The minimum maximum generation result. Used by the masking algorithms. </summary>
    private Brilato.Core.nqTemplateGeneratorResult m_minMaxGenerationResult;

    /// <summary> The masked reference image. </summary>
    private Brilato.Core.ImageProcessing.Image maskedReferenceImage;

    /// <summary> The reference image single repeat. Used for image simulation source.</summary>
    private Bitmap referenceImageSingleRepeat;
    #endregion

    /// <summary>
    /// Used to prevent de-referencing the output/collector hardware while the inspection system
    /// is shutting down and may be queing before shutting down.
    /// </summary>
    private bool m_CanEnqueueDistanceMonitoringSignal = true;

    /// <summary>
    ///  Configuration object interface for Distance Monitoring Settings
    /// </summary>
    private IDistanceMonitoringSettings m_IDistanceMonitoringConfiguration;

    /// <summary>Job settings that I use to to setup the defect enhancement values for the whole job.
    /// This should replace the existing views in the job management view.
    /// </summary>
    /// <value> The defect view settings. </value>
    private IDefectViewEnhancementSettings m_DefectViewSettings;

    /// <summary>
    /// Settings and service interfaces used by the window.
    /// </summary>
    private IIOControlSettings m_IOControlSettings;

    IPdfReportSettings m_PdfReportSettings;

    private IRollCounterSettings m_RollCounterSettings;

    private IWasteRemovalDetection m_WasteRemovalService;

    private IRollMapExtendedSettings m_RollMapSettings;

    private IStatusMessageService m_statusMessageService;

    private IPlacementSettings m_placementSettings;

    private bool showDataOverrunMessage;

    private bool stripeCameraWasRunning;

    private Form JobLoadMessageForm;

    private Brilato.Core.SystemSettings.PdfComparisonConfiguration PdfComparisonSettings;

    public bool ShouldShutdownSystem = true;

    public bool PowerLineDown = false;

    /// <summary>
    /// Fixed pixel sizes for drawing the bars.
    /// </summary>
    private const int BarMaxHeight = 240;

    private const int BarBottom = 738;

    private volatile nqWPFRollMapWindow dynamicRollMapWindow;

    /// <summary>
    /// Creates one divider button per inner lane boundary. Button k is placed on the left edge of
    /// lane k + 1, so 19 buttons cover up to 20 lanes. The dividers are hidden until
    /// RefreshLaneDividers places them.
    /// </summary>
    private void GenerateLaneSizeButtons()
    {
      laneButtons = new Button[19];
      for (int i = 0; i < laneButtons.Length; i++)
      {
        laneButtons[i] = new Button();
        // The 44 x 44 size matters elsewhere: RefreshLaneDividers subtracts 22 to center a button
        // on its divider, and InitLaneDividers requires 44 pixels per lane.
        laneButtons[i].Image = Properties.Resources.butLaneBoundary;
        laneButtons[i].FlatAppearance.BorderSize = 0;
        laneButtons[i].FlatAppearance.BorderColor = frmBackColor;
        laneButtons[i].FlatStyle = FlatStyle.Flat;
        laneButtons[i].Size = new Size(44, 44);
        laneButtons[i].MouseDown += LaneButton_MouseDown;
        laneButtons[i].MouseMove += LaneButton_MouseMove;
        laneButtons[i].MouseUp += LaneButton_MouseUp;
        // The tag is the button index plus 2. The drag handlers read it back, so it must stay an
        // int.
        laneButtons[i].Tag = i + 2;
        laneButtons[i].Visible = false;
      }

      // All divider buttons live on panel_LaneButtons, so their X positions use the same pixel
      // scale as the lane left_pos values.
      panel_LaneButtons.Controls.AddRange(laneButtons);
    }

    /// <summary>
    /// Creates one counter per possible lane (20). The lane index is stored in Tag, and
    /// DefectCountButton_Click uses it to index Lanes and this array.
    /// </summary>
    private void GenerateDefectCountButtons()
    {
      defectCountButtons = new nqIntButton[20];
      for (int i = 0; i < defectCountButtons.Length; i++)
      {
        defectCountButtons[i] = new nqIntButton();
        defectCountButtons[i].Image = Properties.Resources.button_50x30;
        defectCountButtons[i].FlatAppearance.BorderSize = 0;
        defectCountButtons[i].FlatStyle = FlatStyle.Flat;
        defectCountButtons[i].Size = new Size(50, 30);
        defectCountButtons[i].Click += DefectCountButton_Click;
        // DefectCountButton_Click casts this back with (int), so it must stay a boxed int equal to
        // the array index.
        defectCountButtons[i].Tag = i;
        defectCountButtons[i].Text = "0";
        defectCountButtons[i].Font = new Font(defectCountButtons[i].Font.FontFamily, 11);
        defectCountButtons[i].Visible = false;
      }

      this.Controls.AddRange(defectCountButtons);
    }

    /// <summary>
    /// Toggles inspection for the clicked lane. A deactivation is dropped when it would leave no
    /// enabled lane among the first NumberOfLanes lanes.
    /// </summary>
    private void DefectCountButton_Click(object sender, EventArgs e)
    {
      // Saves the current lane state before any lane is changed.
      RetainLaneState();
      Button button = (Button)sender;
      // The tag was set to the array index, so the same value indexes both Settings.Lanes and
      // defectCountButtons.
      int lane = (int)button.Tag;

      DefectCountButtonClickAction action = DefectCountButtonClickAction.Nothing;
      if (Brilato.Core.GD.Settings.Lanes[lane].enabled)
      {
        action = DefectCountButtonClickAction.Deactivate;
      }
      else
      {
        action = DefectCountButtonClickAction.Activate;
      }

      if (action == DefectCountButtonClickAction.Deactivate)
      {
        int activeLanesCount = 0;
        // Only lanes below NumberOfLanes are counted. Enabled flags left on unused lanes do not
        // keep the last visible lane alive.
        for (int i = 0; i < m_RollSettings.NumberOfLanes; i++)
        {
          if (Brilato.Core.GD.Settings.Lanes[i].enabled)
          {
            activeLanesCount++;
          }
        }

        // With one or zero enabled lanes the click does nothing. This keeps at least one active
        // lane, the same rule CheckLaneStates enforces.
        if (activeLanesCount <= 1)
        {
          action = DefectCountButtonClickAction.Nothing;
        }
      }

      if (action != DefectCountButtonClickAction.Nothing)
      {
        if (action == DefectCountButtonClickAction.Deactivate)
        {
          Brilato.Core.GD.Settings.Lanes[lane].enabled = false;
          defectCountButtons[lane].Image = Properties.Resources.button_50x30red;
        }
        else
        {
          Brilato.Core.GD.Settings.Lanes[lane].enabled = true;
          defectCountButtons[lane].Image = Properties.Resources.button_50x30;
        }
      }

      // Inspection zones are rebuilt only when a lane really changed and a reference image exists
      // to build them from. Otherwise any earlier request is cleared here.
      generateInspectionZones = action != DefectCountButtonClickAction.Nothing && Brilato.Core.GD.Production.ReferenceImagePresent;

      // This runs even when the click changed nothing, so the lane display is always refreshed
      // after a click.
      AfterLaneSeparatorChanged(false, false);
    }

    /// <summary>
    /// Opens the list with the current value preselected. The choice is applied in
    /// lbxImagesPerLane_SelectedIndexChanged.
    /// </summary>
    private void butImagesPerLane_Click(object sender, EventArgs e)
    {
      lbxImagesPerLane.Text = m_RollSettings.ImagesPerLane.ToString();
      lbxImagesPerLane.Visible = true;
    }

    private void lbxImagesPerLane_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Convert.ToInt32 gives 0 when no item is selected. That 0 is stored as ImagesPerLane
      // without further checks.
      m_RollSettings.ImagesPerLane = Convert.ToInt32(lbxImagesPerLane.SelectedItem);
      lbxImagesPerLane.Visible = false;
      butImagesPerLane.Text = m_RollSettings.ImagesPerLane.ToString();
      // Any selection, even the unchanged value, asks for the inspection zones to be rebuilt.
      generateInspectionZones = true;
    }

    /// <summary>
    /// Spreads NumberOfLanes equal lanes between the two boundaries. Missing arguments fall back to
    /// the saved boundaries in GD.Settings.
    /// </summary>
    private void InitLaneDividers(int? leftLaneBoundary = null, int? rightLaneBoundary = null)
    {
      int laneCount = m_RollSettings.NumberOfLanes;

      if (!leftLaneBoundary.HasValue)
        leftLaneBoundary = Brilato.Core.GD.Settings.LeftLaneBoundary;

      if (!rightLaneBoundary.HasValue)
        rightLaneBoundary = Brilato.Core.GD.Settings.RightLaneBoundary;

      // Each lane must fit a 44 pixel divider button. If the span is too narrow, the full 0..1024
      // width is used instead. For example, 10 lanes need at least 440 pixels.
      if (rightLaneBoundary - leftLaneBoundary < laneCount * 44)
      {
        leftLaneBoundary = 0;
        rightLaneBoundary = 1024;
      }

      // Kept as a double so rounding errors do not add up across lanes. Example: boundaries 0 and
      // 1000 with 3 lanes give a width of 333.33 and left positions 0, 333 and 666. The last lane
      // then gets 1000 - 666 = 334.
      double laneWidth = (double)(rightLaneBoundary.Value - leftLaneBoundary.Value) / laneCount;
      for (int i = 0; i < laneCount; i++)
      {
        Brilato.Core.GD.Settings.Lanes[i].left_pos = (int)(leftLaneBoundary + i * laneWidth);
      }
      // Unused lanes up to index 20 are all placed on the right boundary.
      // Lanes[laneCount].left_pos then marks the end of the last lane, and the widths of the
      // unused lanes come out as 0. Lanes must therefore have at least 21 entries.
      for (int i = laneCount; i <= 20; i++)
      {
        Brilato.Core.GD.Settings.Lanes[i].left_pos = rightLaneBoundary.Value;
      }

      RefreshLaneDividers(true);
    }

    /// <summary>
    /// Recomputes lane widths from the left positions and then moves the boundary and divider
    /// buttons to match. left_pos of every lane up to index 20 must already be set.
    /// </summary>
    private void RefreshLaneDividers(bool doRetainLaneState, bool resetAccuratePositions = false, bool resetAllAccuratePositions = false)
    {
      m_RollSettings.RaiseLanePositionsChangedEvent();
      for (int i = 0; i < 20; i++)
      {
        // Each width is the distance to the next lane's left edge. Example: left positions 256 and
        // 512 give a width of 256. Unused lanes all share one left_pos, so their width is 0.
        Brilato.Core.GD.Settings.Lanes[i].width = Brilato.Core.GD.Settings.Lanes[i + 1].left_pos - Brilato.Core.GD.Settings.Lanes[i].left_pos;
      }

      // Lane 20 has no next lane to measure against, so its width is forced to 0.
      Brilato.Core.GD.Settings.Lanes[20].width = 0;
      // Centers the 44 pixel buttons vertically in the panel.
      int lane_y = (panel_LaneButtons.Height - 44) / 2;
      // The left boundary button's left edge sits on the boundary. The right boundary button is
      // placed so that its right edge sits on its boundary.
      butLeftLaneBoundary.Location = new Point(Brilato.Core.GD.Settings.LeftLaneBoundary, lane_y);

      // Runs before the counters are redrawn, so a lane re-enabled here already shows as active.
      CheckLaneStates();

      int laneCount = m_RollSettings.NumberOfLanes;

      for (int i = 1; i < laneCount; i++)
      {
        // Divider button i - 1 belongs to the left edge of lane i. Subtracting half of its 44
        // pixel width centers it on that edge.
        laneButtons[i - 1].Location = new Point(Brilato.Core.GD.Settings.Lanes[i].left_pos - 22, lane_y);
        laneButtons[i - 1].Visible = true;
      }
      for (int i = laneCount; i < 20; i++)
      {
        laneButtons[i - 1].Visible = false;
      }

      butRightLaneBoundary.Location = new Point(Brilato.Core.GD.Settings.RightLaneBoundary - butRightLaneBoundary.Width, lane_y);

      // While a divider is being dragged, the counter relayout and panel repaint are postponed and
      // only flagged through needsRefresh.
      if (mouseDown)
      {
        needsRefresh = true;
      }
      else
      {
        RefreshLaneCounters();
        panel_LaneButtonsExtended.Refresh();
      }

      if (doRetainLaneState)
      {
        RetainLaneState();
      }

      if (resetAccuratePositions)
      {
        // Resets the accurate lane positions only when the caller asks. resetAllAccuratePositions
        // chooses between all lanes and the changed lanes.
        this.ResetChangedAccurateLanePositions(resetAllAccuratePositions);
      }

      // Called last, after positions, widths and enabled flags have all been updated.
      LaneDividerMap.Instance.Update();
    }

    /// <summary>
    /// Makes sure that at least one lane stays active: if all lanes are disabled, the first one is enabled again.
    /// </summary>
    private static void CheckLaneStates()
    {
      // Runs over the NumberOfLanes lanes only. If NumberOfLanes is 0, the test below still passes
      // and lane 0 is enabled.
      int disabledLanesCounter = 0;
      int laneCount = m_RollSettings.NumberOfLanes;
      for (int i = 0; i < laneCount; i++)
      {
        if (!Brilato.Core.GD.Settings.Lanes[i].enabled)
        {
          disabledLanesCounter++;
        }
      }

      if (disabledLanesCounter >= laneCount)
      {
        Brilato.Core.GD.Settings.Lanes[0].enabled = true;
      }
    }

    /// <summary>
    /// Centers each counter over its lane and colors it by the lane's enabled flag. Widths must
    /// already be recomputed by RefreshLaneDividers.
    /// </summary>
    private void RefreshLaneCounters()
    {
      int LaneButtonLeftOffset = nqPresentation.LaneButtonLeftOffset;

      // Only existing lanes are updated
      int laneCount = m_RollSettings.NumberOfLanes;
      for (int i = 0; i < laneCount; i++)
      {
        // Example: left_pos 256, width 256 and a 50 pixel button give X = offset + 256 + 103.
        defectCountButtons[i].Location = new Point(LaneButtonLeftOffset + Brilato.Core.GD.Settings.Lanes[i].left_pos + (Brilato.Core.GD.Settings.Lanes[i].width - defectCountButtons[i].Width) / 2, this.DefectCounters_Location_Y);
        defectCountButtons[i].Visible = true;
        // The red image marks a disabled lane, the same image DefectCountButton_Click sets.
        defectCountButtons[i].Image = Brilato.Core.GD.Settings.Lanes[i].enabled ? Properties.Resources.button_50x30 : Properties.Resources.button_50x30red;
      }

      // For this loop defect buttons with no corrosponding lane should be made invisilbe
      for (int i = laneCount; i < 20; i++)
      {
        // Counters for lanes beyond NumberOfLanes are hidden.
        defectCountButtons[i].Visible = false;
      }
    }

    #region Threading
    private nqThread dataProcessingThread; // holds the inspection thread

    #endregion

    #region Algorithms
    private nqDynamicRollMapProcessingClass dynamicRollMapProcessingClassObject;

    private nqSnapshotRecordingClass snapshotRecordingClassObject;
    #endregion

    #region Control
    /// <summary>
    ///   Camera thread
    /// </summary>
    private uEyeThreadClass mEyeThreadClassObject;

    /// <summary>
    ///   Data processing thread
    /// </summary>
    private nqDataProcessingClass dataProcessingClassObject;

    /// <summary>All lane buttons are stored here.</summary>
    private Button[] laneButtons;

    /// <summary>All defect count buttons are stored here.</summary>
    private nqIntButton[] defectCountButtons;

    /// <summary>
    /// Used for CPU Usage monitoring on diagnostic panel.
    /// </summary>
    private System.Diagnostics.PerformanceCounter performanceCounterCpuUsage;
    #endregion

    private ExitWindow exitWindow;
    private TubeForms.nqSettingsWindow settingsWindow;
    private StrobeWindowWPF strobeWindowWPF;
    private LiveAverageWindowWPF liveAverageWindowWPF;
    private DefectWindowWPF defectWindowWPF;
    private TraversingCameraControlWindow traversingCameraControlWindow;
    private TraversingCameraWindowWPF traversingCameraWindowWPF;
    private TubeForms.nqTotalCountWindow totalCountWindow;
    private TubeForms.nqRepeatOverflowWindow repeatOverflowWindow;
    private TubeForms.nqDefectCountWindow defectCountWindow;
    private TubeForms.nqVisualSettingsWindow visualSettingsWindow;
    private TubeForms.nqInspectionSettingsWindow inspectionSettingsWindow;
    private TubeForms.nqReportManagementWindow reportManagementWindow;
    private TubeForms.nqJobManagementWindow jobManagementWindow;
    private TubeForms.nqDefectQueueWindow defectQueueWindow;
    private TubeForms.nqMeasurementResults measurementResultsWindow;
    private nqWPFDefectQueueWindow wpfDefectQueueWindow;
    private JalbeNix.QLink.UI.QLinkRewinder QLinkRewinder;
    private nqSimulationToolWindow simulationToolWindow;
    private OrderNetCountersWindow orderNetCounterWindow;

    /// <summary>
    /// Inspection zones prepared for the lanes, with a flag that says whether they are ready.
    /// </summary>
    private bool NewInspectionZonesReady;
    internal LANEstruc[] NewInspectionZonesLanes;

    #region Tools
    /// <summary> Program background color. </summary>
    private Color frmBackColor = Color.FromArgb(0, 72, 90);

    /// <summary> Pen color when dragging lanes. </summary>
    private Color lanePenColor = Color.Red;

    /// <summary> For blob filtering. </summary>
    private object lockBlobFilter = new object();

    /// <summary> Pre-screening for button clicks. </summary>
    private DateTime lastTimeOfLaneButtonClick = DateTime.MinValue;

    /// <summary>
    /// Reference is usually created after a roll change. This switches the reference
    /// automatically after a while if nothing goes wrong.
    /// </summary>
    private bool veryFirstReferenceImageHasBeenTaken = false;

    /// <summary>
    /// Used to unload defect bitmaps (bock thread drawing) and not caring about what that
    /// thread is still supposed to do with them. Buffer->Repeat->DefectStorage is split into
    /// multiple jobs.
    /// </summary>
    private bool clearDefectBuffers = false;

    /// <summary>Used to reactivate label correction if job is not finished yet.</summary>
    private bool pendingLabelTopShift = false;

    /// <summary>Used to reactivate the minmax creation after an incomplete job.</summary>
    private bool generateMinMaxImages = false;

    /// <summary>Used to reactivate the inspection zone creation after an incomplete job.</summary>
    private bool generateInspectionZones = false;

    /// <summary>Used to reactivate the zone (min, max, inspection) after an incomplete job.</summary>
    private bool minMaxZoneCreationRunning = false;

    /// <summary>Is lane dividers in Move mode?</summary>
    private bool ReInitLaneDividersMoveMode = false;

    /// <summary>Used for p31b move mode.</summary>
    private bool needsRefresh = false;
    #endregion

    #region Live/Defect View
    /// <summary>Indicative of where the real label is. Changes over time due to knife offset and camera lag of the label.</summary>
    private Int64 currentTopLineAfterRegistration = 0;

    /// <summary>
    /// Used in defect view moode. How many repeats were there before this one? 0: 1st repeat, 100: 101st repeat.
    /// This number doesn not take a roll change into account!
    /// </summary>
    private int indexOfCurrentRepeatInLiveView = 0;

    /// <summary>
    /// Defines the top line in the memory buffer that shall be displayed on the live picture box.
    /// If left at -1, the currently used repeat section will be displayed.
    /// </summary>
    private Int64 topLineToDisplayFrom = -1;

    /// <summary>
    /// Indicator that is true if last live image update showed buffer is empty.
    /// </summary>
    private bool showDefectBuffer = false; 
    #endregion

    #region Repeat and Registration
    /// <summary>NonDualistic. Should be true when label correction failed to locate one. </summary> 
    private Int64 nextUsedLine = 0;

    /// <summary>NonDualistic. predecessor of the above.</summary>
    private Int64 lastNextUsedLine = 0;

    /// <summary>NonDualistic. accumulated live view rows to be displayed.</summary>
    private long accumulatedLines = 0;

    /// <summary>NonDualistic. All delivered live view rows</summary>
    private Int64 totalAccumulatedLines = 0;

    /// <summary>NonDualistic. From the beginning of the xx time</summary>
    private Int64 totalProcessedLines = 0;

    /// <summary>NonDualistic. From the beginning of the xx time</summary>
    private Int64 totalRegistrationY = 0;
    #endregion

    #region Defect View
    /// <summary>
    /// Requests an update of the defect image.
    /// </summary>
    private bool mUpdateDefectImage = false;
    #endregion

    #region key events
    /// <summary>
    /// Time of the last key event, in DateTime ticks.
    /// </summary>
    private long lastEventTime_ticks = DateTime.Now.Ticks;
    #endregion

    private bool createNewReferenceTemplateImages = false;

    /// <summary>
    /// Shows reference on screen if true, otherwise an all white screen
    /// </summary>
    private bool showNewReference = false;

    private bool bCatchNextLiveAverageImage = false;

    /// <summary>
    /// Defect counter buttons vertical location. Also used by LiveAverage.
    /// </summary>
    private int DefectCounters_Location_Y = 880;

    /// <summary>
    /// Live and defect view frame rate limit
    /// </summary>
    private long lastGuiFrameTime = DateTime.Now.Ticks;

    #region Workflow

    /// <summary>Export background image for QLink reference images.</summary>
    private Bitmap referenceBitmap;

    /// <summary> The waste removal service. </summary>
    private IWasteRemovalDetection wasteRemovalService;

    /// <summary>
    ///   With respect to fraction of Repeat: Fully defective repeats. 
    ///   With respect to fraction of Rolls: Rolls with at least one defective repeat. Not cleared on job reset!! ???
    /// </summary>
    private int[,] mInspectionResults = null;

    /// <summary>
    ///   With respect to fraction of Repeat: Fully defective repeats. 
    ///   With respect to fraction of Rolls: Rolls with at least one defective repeat. Not cleared on job reset!! ???
    /// </summary>
    private bool[] mImageLineDefectDetected = null;

    /// <summary>Lane masking... </summary>
    public LaneMask laneMask;

    /// <summary>
    ///   Rows of the defect storages, defect repeat buffer, repeat insection zone buffer
    /// </summary>
    private Native.ExclusiveNativeBuffer[] mInspectionZonesByte;
    #endregion

    private bool ShowLiveAverageImage = false;

    private bool butLiveViewIsStartButton = true;

    #region Drag'n drop on the panel for moving the lanes.
    /// <summary>
    /// State of a drag on the lane panel. It is checked in RefreshLaneDividers to postpone the
    /// counter relayout while the mouse is held down.
    /// </summary>
    private bool mouseDown = false;
    private int mouseDownPositionX = 0, mouseDownPositionY = 0;
    #endregion

    #region Registration zone zooming.

    private Brilato.Core.ExtensionManager.ExtensionManager extensionManager = null;

    /// <summary>The controller of the registration zone zoom that redirects events to it.</summary>
    private RegistrationZoneZoomTool registrationZoneZoomTool = null;

    /// <summary>The controller of the lane zoom that redirects events to it.</summary>
    private LaneZoomTool laneZoomTool = null;
    #endregion

    /// <summary> Number of Emergency save images. </summary>
    public int mEmergencySaveImages = 0;

    /// <summary>When is true than the label correction is start again at next strobe pulse.</summary>
    private bool labelTopCorrectionRequested = false;

    /// <summary>When is true than the lane detection is start again at next strobe pulse.</summary>
    private bool laneDetectionRequested = false;

    /// <summary>
    /// Used to allow rectangular zone selection while zooming on the registration zone.
    /// Usually also set to true when line correction is on.
    /// </summary>
    private bool prohibitRegistrationZoneZoomWindow = false;

    #region Defect view
    /// <summary>
    /// Needed to keep what was currently shown because the original view mode is frequently changed
    /// for writing defect screenshots etc. when the live window is supposed to show frozen defect info.
    /// Snapshot is GARANTIED to span from top of buffer to bottom of buffer. Never use this to display stuff in the defect window!
    /// </summary>
    private ExclusiveNativeSnapshootBuffer queueDefectImageSnapshot = null;

    /// <summary>
    /// When a defect was found during the currently processed repeat than this flag will set true.
    /// </summary>
    private bool wasDefectInShowDefectQueueImage = false;

    /// <summary>
    /// RegX when last defect was detected in the live picture.
    /// </summary>
    private int regXInShowDefectQueueImage = 0;
    #endregion

    #region Roll map display
    /// <summary>
    /// Used when tracking finds a new roll and the previous one must not fall into the selected
    /// time period for the dynamic roll map. Dynamic roll map update thread uses this so that's the main reason
    /// why the lock object isn't privately accessible.
    /// </summary>
    private ShowDefectImageTask lastRollMapFreezeTask = null;
    #endregion

    /// <summary>
    ///   Interlocked access: Obtains require excution when different from obtained earlier
    /// </summary>
    private object takeNewReferenceImageSequenceLockObject = new object();

    /// <summary>Enables creation of new golden repeat for CT.</summary>
    private bool IsLedCodeWithinLinesRecentlyFound = false;

    /// <summary>
    /// The array has room for 27 entries, more than the 21 lanes handled above.
    /// </summary>
    private LANEstruc[] lanesCompare = new LANEstruc[27]; // allow more "lanes" for easy handling of access and obtain of guides

    /// <summary>
    /// Broadcast for message listeners, e.g. for IPAPP
    /// </summary>
    private const int HWND_BROADCAST = 0xFFFF;

    /// <summary>Led startup calibration window. </summary>
    private nqLedStartupCalibrationWindow LedStartupCalibrationWindow;

    /// <summary>
    ///   Instrumentation switch. When true some Logging is switched on.
    /// </summary>
    private bool canLogFITimings = false;

    /// <summary>
    /// When true, clicking the toolbar close button terminates the process
    /// </summary>
    private bool shouldOnlyClose = false;

    /// <summary>
    /// Human readable name of source of incomming speed strobe
    /// </summary>
    private string SpeedStobeString;

    /// <summary>
    /// Image processing tool fpr average bitmaps
    /// </summary>
    public Bitmap AverageOverlay = null;

    /// <summary>
    /// Start and end lines of the stripe correction areas, 18 entries each.
    /// </summary>
    private long[] stripeCorrectionAreaStart = new long[18];
    private long[] stripeCorrectionAreaEnd = new long[18];
    private bool emergencyErrorDuringStripeCorrection = false;

    private EmergencyErrorHandler m_EmergencyErrorHandler;

    /// <summary> Handles the creation of min/max images</summary>
    private AveragingMinMaxCreator mAveragingMinMaxCreator;

    private AveragingSettings mAveragingSettings;
    private bool monitorSpeedStrobeOption;

    /// <summary>
    /// Thresholds used when monitoring the speed strobe.
    /// </summary>
    private const double speedBelowSpeedStrobeThreshold = 291.5;
    private const double speedAboveZeroSpeedThreshold = 10.0;
    private const double fractionMeasurementsAboveSpeedStrobeThreshold = 0.1;
    /// <summary>
    /// The long measurement interval is 5 minutes, which is 3,000,000,000 ticks of 100 ns.
    /// </summary>
    private readonly long longSpeedMesurementIntervalInTicks = TimeSpan.FromMinutes(5).Ticks;
    private long accumulatedSpeedMesurementIntervalInTicks = 0;
    private long lastLongSpeedMesurementSnapshotTicks;
    private long measurementsBelowSpeedStrobeThreshold = 0;
    private long measurementsAboveSpeedStrobeThreshold = 0;
    private bool isInShowShowSpeedStrobeRequired = false;

    #region Simulation

    private bool repeatOverflowReached = false;
    private int emergencyErrorCount = 0;
    private FileInfo simulationFileInfo;
    private int simulationFileLines;


    /// <summary>
    /// Buffer of raw repeat bytes used by the simulation.
    /// </summary>
    private byte[] repeatBytes;
    #endregion

    private const string DYNAMIC_ROLLMAP_READER = "DynamicRollmapReader";

    #region Remoting inspecting and defect data reading services

    /// <summary> Handle to DefectFile Singelton, for usage in ServicePoint config</summary>
    private static nqDefectFile _defectFileOnService;

    /// <summary>
    /// When the "Show old defect position" button is half pressed, the information about the lane & event number
    /// is saved so that when it is full pressed, this saved number can be used to show the old defect position
    /// If the selected lane & event number is diferent on the full press than half press, the full press button
    /// gets deselected, so that it is imposible to show the defect image & position using different rows of data
    /// (the ones saved with half press, and different ones because user select it after that).
    /// </summary>
    private int lastDefectSelectedDefectStorageIndex;
    /// <summary>
    /// Paired with lastDefectSelectedDefectStorageIndex. Both are saved on the half press and
    /// compared on the full press.
    /// </summary>
    private int lastDefectSelectedEventStorageIndex;

    #endregion

    #region Window references
    private TubeForms.nqCreateReportWindow createReportWindow;

    private TubeForms.nqSelectOperatorWindow selectOperatorWindow;

    private nqCameraErrorsForm traversingCameraErrors;

    private nqCameraErrorsForm stripeCameraErrors;

    private int initialRepeatAreaHeight = 0;

    private OpenFileDialog openCameraSettingsDialog;

    private SaveFileDialog saveCameraSettingsDialog;
    #endregion

    #region BookmarkHandeling

    /// <summary>The last stop bookmark.</summary>
    private TubeSystem.Objects.Bookmarks.ICustomizableBookmark m_LastStopBookmark;

    #endregion

    private IIOControlSettings IOControlSettings;
    /// <summary>
    /// Service and configuration references used by the window.
    /// </summary>
    private IRollCounterWriteService m_RollCounter = null;
    private IPdfReportService m_PdfReportService = null;
    private IDistortionService m_distortion = null;
    private Brilato.Core.SystemSettings.QLink.QLinkConfiguration m_QLinkConfig = null;
    private TubeRecorder.DefectFileService m_DefectFileService;
    private TubeContracts.Configuration.IInspectionSettings m_InspectionSettings;

    #region Controls
    private System.ComponentModel.IContainer components;
    private Panel pnlMainControl;
    internal Button butSetup;
    internal Button butTurnOff;
    internal Button button_InspectionSettings;
    internal Button butLiveView;
    internal Button butSimulationDebugView;
    private Button butLeftLaneBoundary;
    private Button butRightLaneBoundary;
    internal Button butRepeatLengthUnitSelect;
    internal Button butSetRepeatLength;
    internal Label lblRepeatLength;
    internal Button button_TotalRepeats;
    internal Button butSetNoOfLanes;
    internal Label lblSetNoOfLanes;
    internal Button button_DefectiveRepeats;
    internal Button button_WorkflowLabels;
    internal Label label_DefectiveRepeats;
    internal Label label_WorkflowLabels;
    internal Label lblControl;
    internal Label label_TotalRepeats;
    internal Label lblCopyright;
    public PictureBox pictureBox_ReferenceImage;
    internal Button butReference;
    private Label lblCameraStatus;
    internal Button butImagesPerLane;
    internal Label lblImagesPerLane;
    private ListBox lbxImagesPerLane;
    private Label lblDefectsInQueue;
    private Label lblMachineStatus;
    private PictureBox pbxSyncLED;
    private Label lblSpeedValue;
    private Label lblSpeedText;
    internal Button button_VisualSettings;
    private System.Windows.Forms.Timer GuiUpdateTimer;
    private System.Windows.Forms.Timer refreshTimer;
    private Panel panel_LaneButtons;
    private Panel panel_LaneButtonsExtended;
    private Label label_AllStripeBuffersLocked;
    internal Button button_Jobs;
    private Panel panel_RepeatZone;
    private Panel panel_RegistrationSampleZone;
    private Panel panel_HistogramZone;
    private Label label_CurrentlyLoadedJobName;
    private TubeForms.nqShapeManager nqShapeManager1;
    internal Button button_Reports;
    private PictureBox pictureBox_ReferenceImageOverlay;
    private Button button_TraversingCamera;
    private System.Windows.Forms.Timer butLiveViewBlinkingTimer;
    internal Label label_CpuUsage;
    private Label label_Version;
    private Button button_Inspection;
    private Button button_SyncCorrection;
    private Button button_DynamicRollMapWindow;
    private Label label_StripeCamerasErrors;
    private Label label_TraversingCameraErrors;
    private Label label_TriggersSinceLastMachineStopCounter;
    private Label label_SnapshotRecording;
    private Label label_AllTraversingBuffersLocked;
    private nqGradientFillLevel gfl_StripedRingBuffer;
    private Panel panel_Control;
    internal Button button_Workflow;
    private Label label_TemperatureCameraSensor;
    private Label label_TemperatureCameraBoard;
    private nqGradientFillLevel gfl_OverloadState;
    private Label label_FilmRecordingActive;
    #endregion

    #region Service hosts
    /// <summary>
    /// WCF service hosts, shared by all instances of the window.
    /// </summary>
    protected static System.ServiceModel.ServiceHost dataServiceHost;
    protected static System.ServiceModel.ServiceHost fileServiceHost;
    protected static System.ServiceModel.ServiceHost configServiceHost;
    protected static System.ServiceModel.ServiceHost jobServiceHost;
    protected static System.ServiceModel.ServiceHost workflowServiceHost;
    #endregion

  }
}
