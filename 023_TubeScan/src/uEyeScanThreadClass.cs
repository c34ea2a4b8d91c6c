/*
 * Handles each frame delivered by the stripe cameras and by the traversing camera. A stripe frame
 * goes through doEventCameraFrame: top lines are shifted for missed triggers, test patterns and
 * mirroring are optionally drawn into the raw stripes, ProcessCameraStripes copies them into the
 * shared ring-buffer snapshot, the camera buffers are unlocked, an inspection task is queued, and
 * the defect and final-stop queues are evaluated. ProcessSingleStripeOnEagleView runs on that path
 * too: it publishes the master stripe, steps the sync-LED off/on calibration, and decodes the
 * sync-LED state into a trigger position. A traversing-camera frame goes through
 * doEventTraversingCameraFrame, which copies it into a free image slot and then takes reference
 * images, registers live images and corrects the trigger offset. Stepper-motor event handlers only
 * set flags, and the traversing-camera frame path reads and clears them.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using AuxiliaryFunctions;
using Native;
using nqEdgeDetect;
using Brilato.Core;
using Brilato.Core.ImageProcessing;
using JalbeNix.CameraLogic.CameraControl;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using TubeContracts.Hardware;
using TubeHardware;
using TubeInterop;
using TubeSystem;
using TubeTraverse;
using CommandLineParser = AuxiliaryFunctions.CommandLineParser;


namespace TubeScan
{
  /// <summary>
  /// Summary description for uEyeScanThreadClass.
  /// </summary>
  internal class uEyeScanThreadClass : uEyeThreadClass
  {
    /// <summary>
    /// LED code computed on one stripe frame and drawn into the master stripe on the next one,
    /// because drawing happens before the new value is calculated; 0 means the current board holds
    /// no trigger point.
    /// </summary>
    protected int generatedLEDCode = 0;
    /// <summary>
    /// Roll-counter value seen the last time a non-zero LED code was drawn; it only feeds the
    /// console line that prints the difference between consecutive values.
    /// </summary>
    private int lastDrawLEDCode = 0;

    /// <summary>
    /// Position of the simulated led when traversing the first time along a certain repeat.
    /// </summary>
    private long lastSimulatedLEDPosition;
    /// <summary>
    /// Pixel distance of the first simulated LED from the stripe edge; with the left option the
    /// code starts 50 px from column 0, otherwise 50 px before the stripe width.
    /// </summary>
    private const int simulatedLedCodePadding = 50;
    /// <summary>
    /// Pixel step between simulated LEDs; it is negated for the left option, so from both edges the
    /// pattern runs toward the nearer edge.
    /// </summary>
    private const int simulatedLedCodeDistance = 15;

    /// <summary>
    /// Count of consecutive registrations that failed without the NaN similarity case; reaching the
    /// configured limit requests a new reference image, and taking a reference resets it to 0.
    /// </summary>
    private int numberOfRegistrationQualityFails;
    /// <summary>
    /// Set by the stepper-motor event handlers and read by the traversing-camera frame path;
    /// volatile so each frame reads the latest value written by the event source's thread.
    /// </summary>
    private volatile bool stepperMotorStarted;
    private volatile bool stepperMotorStopped;
    /// <summary>
    /// Set by the force-new-reference event and cleared on every traversing-camera frame that gets
    /// an image slot, whether or not it led to a reference image.
    /// </summary>
    private volatile bool traversingCameraForceTakeNewReferenceImage;
    /// <summary>
    /// Sync-LED state decoded from the current master stripe (0 when not read) and the matching
    /// out-of-range flag; both are passed to the stream recorder for the same frame.
    /// </summary>
    private int syncLedsState;
    private bool syncLedsStateError;
    /// <summary>
    /// Drive the two-phase sync-LED calibration in ProcessSingleStripeOnEagleView: the off phase
    /// sets the on flag when it finishes, and the on phase clears itself and raises the completion
    /// event.
    /// </summary>
    public bool TakeSyncLedsOffImage;
    public bool TakeSyncLedsOnImage;

    /// <summary>
    /// Starts as an empty delegate, so it can be invoked without a null check even when no handler
    /// is attached.
    /// </summary>
    public event Action DangerousStopSimulation = () => { };

    #region Member-Variablen

    private static NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();

    /// <summary>
    /// AsyncOperationManager captures the SynchronizationContext current when this instance is
    /// built, so later Post calls run on that context's thread.
    /// </summary>
    private AsyncOperation asyncOp = AsyncOperationManager.CreateOperation(null);
    /// <summary>
    /// Averaging-based registration search; configured by InitializeAveragingTask and used for
    /// reference images and similarity checks when averaging is enabled.
    /// </summary>
    private AreaDetectAveraging averagingTask = new AreaDetectAveraging();

    /// <summary>
    /// Handed to GD.Statistic.NewStripeArrived and then read at indexes 0 and 1 into each
    /// inspection record.
    /// </summary>
    private int[] acquiredLines = new int[4];
    /// <summary>
    /// ONLY USED IF LOCK COMPENSATION IS SWITCHED OFF!!!!
    /// </summary>
    private NormalInspectionTask dummy = new NormalInspectionTask();
    /// <summary>
    /// Looked up once when the instance is built; the "as" cast gives null if the registered
    /// service has a different type. It is only read while a non-zero simulated LED code is drawn.
    /// </summary>
    IRollCounterReadService m_RollCounter = ServiceExtensions.Services[ServiceType.RollCounterReadService] as IRollCounterReadService;

    #endregion

    #region Construction/Destruction

    /// <summary>
    /// Keeps instances from being built without the camera and stepper-motor settings the base
    /// class needs.
    /// </summary>
    private uEyeScanThreadClass()
    {
    }

    /// <summary>
    /// Passes every setting straight to the base class; this class adds no setup of its own.
    /// </summary>
    public uEyeScanThreadClass(int aNumberOfStripeCamerasExpected,
                                   bool aTraversingCameraExpected,
                                   bool aUseSimulation,
                                   bool aEnableMissingTriggerDetection,
                                   IStepperMotorConfiguration stepperMotorSettings,
                                   ThreadPriority startupPriority)
      : base(aNumberOfStripeCamerasExpected,
             aTraversingCameraExpected,
             aUseSimulation,
             aEnableMissingTriggerDetection,
             stepperMotorSettings,
             startupPriority)
    {
      // noop
    }

    #endregion

    #region Thread deligates

    /// <summary>
    /// On an event timeout, both the defect queue and the final-stop queue are trimmed, using
    /// processed lines plus the hold-before-stop distance as the limit.
    /// </summary>
    protected override void doEventTimeOut()
    {
      Brilato.Core.GD.Production.qDefects.ClearOldEntries(Brilato.Core.GD.Statistic.ProcessedLines + Brilato.Core.GD.Settings.HoldBeforeStop_lines);
      Brilato.Core.GD.Production.qFinalStop.ClearOldEntries(Brilato.Core.GD.Statistic.ProcessedLines + Brilato.Core.GD.Settings.HoldBeforeStop_lines);
    }

    /// <summary>
    /// Raises the update-infos event on the context captured by asyncOp instead of the camera
    /// thread, then yields the thread for 2 ms.
    /// </summary>
    protected override void doEventUpdateInfos()
    {
      asyncOp.Post(state =>
      {
        Brilato.Core.GD.SystemProvider.RaiseUpdateInfosEvent();
      },
      null);
      Thread.Sleep(2);
    }

    #endregion

    #region Methods

    /// <summary>
    /// This method is called when the main StripeCamera on this system have scanned the
    /// 'TraversingCamera_DistanceBetweenImages_mm' and the TraversingCamera shall take a
    /// new image.
    /// 
    /// This methods should only be used together with the UseSim switch
    /// </summary>
    protected override void triggerTraversingCamera()
    {
      // The quotient counts traversing images since the last stop, and a new image is due whenever
      // its fractional part is below one step. For example, with a ratio of 4 the quotients run 0,
      // 0.25, 0.5, 0.75, 1.0, so the check passes at trigger counts 0, 4, 8 and so on.
      double numberImagesDouble = TriggersSinceLastMachineStopCounter / Brilato.Core.GD.Settings.CameraRepeatHeightCorrectedVsCameraStripeHeightRatio;
      // Only fires when a real traversing camera is forced during simulation; otherwise the method
      // does nothing.
      if (ForceUseRealTraversingCameraDuringSimulation
          && ((numberImagesDouble - Math.Floor(numberImagesDouble)) <
             (1.0 / Brilato.Core.GD.Settings.CameraRepeatHeightCorrectedVsCameraStripeHeightRatio)))
      {
        TraversingCameraForceTrigger.Set();
      }
    }

    /// <summary>
    /// Lines scanned by the master camera since lastSimulatedLEDPosition.
    /// </summary>
    private long DistanceFromLastLEDPosition
    {
      get { return Brilato.Core.GD.Statistic.AccumulatedLines0 - lastSimulatedLEDPosition; }
    }
    /// <summary>
    /// Sets up averagingTask from the traversing-camera settings: the search area given relative to
    /// the image midpoint becomes absolute columns, then left/right skip margins, while top and
    /// bottom margins come directly from the configured skip margin.
    /// </summary>
    public void InitializeAveragingTask()
    {
      // Without a traversing camera there is nothing to configure, and averagingTask stays
      // uninitialized.
      if (!TraversingCameraExpected) return;
      nqSystemSettingTraversingCamera configuration = Brilato.Core.GD.Settings.mSystemSettings.TraversingCameraConfiguration;

      nqSystemSettingTraversingCamera.nqCameraImage.nqImageStabilization stabilization = configuration.CameraImage.Stabilization;
      int numColumns = configuration.CameraImage.ImageWidth;
      // The image midpoint is passed as imageWidthHalf to both conversion helpers; for a 640 px
      // image this is 320.
      int centerCol = numColumns / 2;

      Size elementSize = new Size(stabilization.AveragingGridElementWidth, stabilization.AveragingGridElementHeight);


      int marginLeft;
      int marginRight;

      nqSystemSettingTraversingCamera.nqCameraImage.nqSkipMargin skip = stabilization.SkipMargin;
      // For a 640 px image with LeftFromMidpointPx 100 and RightFromMidpointPx 150, leftCol is 220
      // and rightCol is 470.
      int leftCol = LeftMidDistToCoordinate(stabilization.SearchAreaParameters.LeftFromMidpointPx, centerCol);
      int rightCol = RightMidDistToCoordinate(stabilization.SearchAreaParameters.RightFromMidpointPx, centerCol);

      // Turns the column range into margins, or into a centred fallback window when the range does
      // not fit the image and grid.
      CoordinatesToMarginsX(leftCol,
                            rightCol,
                            elementSize,
                            numColumns,
                            out marginLeft,
                            out marginRight);

      // The final false and the ordering left, top, right, bottom are what the averaging task
      // takes; the margins come from the column conversion and the vertical skips from the
      // settings.
      averagingTask.Initialize(marginLeft, skip.Top, marginRight, skip.Bottom, elementSize, configuration.CameraImage.ImageWidth, configuration.CameraImage.ImageHeight, false);
    }
    /// <summary>
    /// convert from fovularea lines to skip margins
    /// </summary>
    private static void
      CoordinatesToMarginsX(
      int left,
      int right,
      Size gridElementSize,
      int imageWidth,
      out int marginLeft,
      out int marginRight)
    {
      // width tolerance is half width of the grid element rectangle size
      int tolerance = (gridElementSize.Width + 1) >> 1;
      // tolerance above is the width halved and rounded up, so a 32 px grid element gives 16.
      int halfImageWidth = imageWidth >> 1;
      int imageBlockColumns = imageWidth / gridElementSize.Width; //number of grid rectangles in width direction
      int width = right - left;

      // Rejects ranges that start off-image, end at or past the right edge, end before column 20,
      // or are narrower than one grid element or wider than the image minus one element. For a 640
      // px image with 32 px elements, any such range gives both margins 320 - 16 = 304, which
      // leaves a 32 px window centred on the image.
      if (left < 0 || right < 20 || left >= imageWidth - gridElementSize.Width || 
         right >= imageWidth || width < gridElementSize.Width || width > imageWidth - gridElementSize.Width)
      {
        //search are invalid (test image too small for the window)
        marginLeft = marginRight = halfImageWidth - tolerance;
        return;
      }

      // Valid case: margins are measured from each image edge; for left 100 and right 500 in a 640
      // px image, the margins are 100 and 140.
      marginLeft = left;
      marginRight = imageWidth - right;
    }

    /// <summary>
    /// Helper function for xml<->column conversion fo being aligned with inspection routines.
    /// This method converts the left parameter of the xml node, where:
    ///   => 0 is the midpoint
    ///   => negative values indicate the number of columns to the left of the midpoint
    ///   => positive values indicate the number of column to the right of the midpoint
    /// 
    /// into a left column.  This assumes that the 0th column is on the left side. 
    /// </summary>
    private static int
      LeftMidDistToCoordinate(
      int midLeftPx,
      int imageWidthHalf)
    {
      // Subtracts the offset from the midpoint, so midpoint 320 and offset 100 give column 220.
      return imageWidthHalf - midLeftPx;
    }

    /// <summary>
    /// Helper function for xml<->column conversion fo being aligned with inspection routines.
    /// This method converts the right parameter of the xml node, where:
    ///   => 0 is the midpoint
    ///   => negative values indicate the number of columns to the left of the midpoint
    ///   => positive values indicate the number of column to the right of the midpoint
    /// 
    /// into a right column.  This assumes that the 0th column is on the left side. 
    /// </summary>
    private static int
      RightMidDistToCoordinate(
      int midRightPx,
      int imageWidthHalf)
    {
      // Adds the offset to the midpoint, so midpoint 320 and offset 150 give column 470.
      return imageWidthHalf + midRightPx;
    }
    /// <summary>
    /// Handles one stripe frame when the camera supplies its own unlock callback.
    /// unlockBufferAction must run exactly once: directly in capture-only mode, or inside
    /// ProcessCameraStripes after the stripes are copied.
    /// </summary>
    protected override void doEventCameraFrame(
     IntPtr[] aLastStripes,
     long[] aTopLines,
     int[] aMissedTriggers,
     long aHardwareTimestamp,
     EmergencyError err,
     Action unlockBufferAction)
    {

      // Determine how many trigger we have missed
      int missedTriggers = 0;
      // Finds the largest missed-trigger count and moves each camera's top line forward by that
      // camera's own missed stripes. For example, missed {0, 2} with a 100-line stripe leaves
      // camera 0 alone and moves camera 1 by 200 lines in the ring buffer.
      for (int CameraNum = 0; CameraNum < NumberOfStripeCamerasExpected; ++CameraNum)
      {
        if (missedTriggers < aMissedTriggers[CameraNum]) { missedTriggers = aMissedTriggers[CameraNum]; }
        aTopLines[CameraNum] = (int)stripedBitmapRingBufferSnapshot.ApplyOffset(aTopLines[CameraNum], GD.Settings.CameraStripeHeight_lines * aMissedTriggers[CameraNum]);
      }
      // Converts the largest missed count from stripes to lines (2 stripes of 100 lines give 200);
      // this value becomes aMaxStripeCorrectionLines and triggers the lock-area warning.
      missedTriggers = missedTriggers * GD.Settings.CameraStripeHeight_lines;

      //Generate some dummy defects for debugging purposes
      if (mEmergencyGenerateDefects > 0)
      {
        // Each stripe filled with the test pattern uses up one unit of the remaining debug-defect
        // count.
        foreach (var t in aLastStripes)
        {
          nqImaging.FillStripe(t, GD.Settings.StripeWidthPerCamera, 1, GD.Settings.CameraStripeHeight_lines + 1);
          --mEmergencyGenerateDefects;
        }
      }

      #region Draw LEDs for testing purposes
      // We have to draw the LED codes in this thread, before the pointer
      // to the buffer is passed to the other thread for further processing
      if (CommandLineParser.Arguments.Instance["TcLedSimulationLeft"].IsSet ||
          CommandLineParser.Arguments.Instance["TcLedSimulationRight"].IsSet)
      {
        // Where to start drawing the LED code (always at the left hand side and right hand side)
        int startPosition_px = CommandLineParser.Arguments.Instance["TcLedSimulationLeft"].IsSet
                                 ? simulatedLedCodePadding
                                 : GD.Settings.StripeWidthPerCamera - simulatedLedCodePadding;
        // If both LED options are set, the left one wins for both the start position and the
        // direction.
        int distance_px = CommandLineParser.Arguments.Instance["TcLedSimulationLeft"].IsSet
                            ? -simulatedLedCodeDistance
                            : simulatedLedCodeDistance;
        {
          // Draw master camera
          IntPtr stripeMaster = aLastStripes[0]; //[Pointer of Memory]

          // Calibration mode draws all four LEDs switched on instead of an encoded value; the
          // sync-LED on phase in ProcessSingleStripeOnEagleView switches this mode on.
          if (LocateLedsInCalibrationMode)
          {
            // Draw 'crosshairs' in mode 323
            nqFastMemoryDraw.Draw4LEDOnOff(stripeMaster,
                                           GD.Settings.StripeWidthPerCamera,
                                           GD.Settings.CameraStripeHeight_lines,
                                           startPosition_px,
                                           distance_px,
                                           true,
                                           true,
                                           true,
                                           true);
          }
          else
          {
            // Draws the code computed on the previous frame; the new value for the next frame is
            // calculated below.
            nqFastMemoryDraw.DrawLEDCode(stripeMaster,
                                         GD.Settings.StripeWidthPerCamera,
                                         GD.Settings.CameraStripeHeight_lines,
                                         startPosition_px,
                                         distance_px,
                                         generatedLEDCode);

            if (generatedLEDCode > 0)
            {
              // Only read when a code was actually drawn, so the console line pairs drawn codes
              // with roll-counter positions.
              int currentDrawLEDCode = m_RollCounter.RepeatIndex;
              Console.WriteLine(String.Format("currentDrawLEDCode={0}, lastDrawLEDCode={1}, Difference={2}",
                currentDrawLEDCode, lastDrawLEDCode, (lastDrawLEDCode - currentDrawLEDCode)));
              lastDrawLEDCode = currentDrawLEDCode;
            }
            // D below is the corrected spacing between traversing-camera images in stripe-camera
            // lines. triggerOffset_lines is the current trigger offset converted from millimetres
            // to lines with the same static correction factor used when decoding the LEDs.
            double cameraDistBetweenImages_Double = GD.Settings.TraversingCamera_CorrectedDistanceBetweenImages_StripeCameraLinesDouble;
            int triggerOffset_lines = (int)Math.Round((GetTriggerOffset_mm() / GD.Settings.CameraResolution_mm) * GD.Settings.StripeCamera_StaticStripeCorrectionFactor);

            // Splits the accumulated master lines into a trigger period and a position within it.
            // With D = 1000 and 12350 lines, triggerIndex is 12 and toTriggerDist_lines is 350.
            long triggerIndex = (int)((double)(GD.Statistic.AccumulatedLines0) / cameraDistBetweenImages_Double);
            int toTriggerDist_lines = (int)(GD.Statistic.AccumulatedLines0 - (triggerIndex * cameraDistBetweenImages_Double));

            // Simulation of CylinderLED code redrawn
            int boardHeight = GD.Settings.CameraStripeHeight_lines;
            // Index of the stripe ("board") inside the current period: 350 / 100 gives board 3.
            int boardIndex = toTriggerDist_lines / boardHeight;

            // Position inside a period of the line one stripe further on. Starting from 350 it is
            // 450; starting from 950 it wraps to 50, with triggerIndexPlus1 = 1.
            int triggerIndexPlus1 = (int)((toTriggerDist_lines + boardHeight) / cameraDistBetweenImages_Double);
            int toTriggerDistPlus1 = (int)(toTriggerDist_lines + boardHeight - (triggerIndexPlus1 * cameraDistBetweenImages_Double));

            // The board holds the trigger point either without wrapping, when the offset lies in
            // [start, end), or after wrapping past the period end, when the offset lies at or
            // after the start or before the wrapped end.
            bool boardContainsTP = toTriggerDist_lines < toTriggerDistPlus1 && triggerOffset_lines >= toTriggerDist_lines && triggerOffset_lines < toTriggerDistPlus1;
            // The wrapped case covers a board that spans two periods. With start 950, end 50 and
            // offset 20, the trigger falls in the part after the wrap.
            bool boardContainsTPAfterOpenGap = toTriggerDist_lines > toTriggerDistPlus1 && (triggerOffset_lines < toTriggerDistPlus1 || !(triggerOffset_lines < toTriggerDist_lines));
            if (boardContainsTP || boardContainsTPAfterOpenGap)
            {
              int cylinderLineInStripe;
              if (boardContainsTP)
              {
                // Row inside the stripe where the trigger line lies; offset 400 with start 350
                // gives row 50.
                cylinderLineInStripe = triggerOffset_lines - toTriggerDist_lines;
              }
              else
              {
                if (triggerOffset_lines >= toTriggerDist_lines)
                {
                  cylinderLineInStripe = triggerOffset_lines - toTriggerDist_lines;
                }
                else
                {
                  // Trigger lies after the wrap, so the rows left before the period end are added.
                  // Offset 20, D 1000 and start 950 give 20 + 999 - 950 = 69.
                  cylinderLineInStripe = (int)(triggerOffset_lines + ((cameraDistBetweenImages_Double - 1) - toTriggerDist_lines));
                }
              }
              // A row outside the stripe means the geometry or settings do not agree; the
              // exception leaves this frame handler.
              if (cylinderLineInStripe >= boardHeight)
              {
                throw new InvalidOperationException($"cylinderLineInStripe = {cylinderLineInStripe}, cylinderLineInStripe>={boardHeight}");
              }

              // Prints the absolute simulated trigger line: whole periods at the rounded spacing,
              // plus full boards, plus the row inside the board.
              Console.WriteLine((triggerIndex * GD.Settings.TraversingCamera_CorrectedDistanceBetweenImages_StripeCameraLinesRounded
                                   + (boardIndex * boardHeight)
                                   + cylinderLineInStripe).ToString());

              double triggerAbsolutePosition_mm = cylinderLineInStripe * GD.Settings.CameraResolution_mm;

              // Converts the row to sync-LED steps, plus one so that 0 can still mean "no
              // trigger". Row 50 at 0.1 mm per line, 1 mm per LED step and factor 1 gives 5 + 1 =
              // 6. ProcessSingleStripeOnEagleView reverses this to get the same 50-line distance
              // back.
              generatedLEDCode = (int)(triggerAbsolutePosition_mm / GD.SystemSettings.TraversingCameraSyncLedsResolution_mm
                                         / GD.Settings.StripeCamera_StaticStripeCorrectionFactor);
              generatedLEDCode++;
            }
            else
            {
              generatedLEDCode = 0;
            }

          }
        }
      }
      #endregion Draw LEDs for testing purposes

      #region Simulate Mirror
      // Mirroring is applied only in simulation, and only when at least one mirror axis is set;
      // SimulateMirror throws if neither is.
      if (CommandLineParser.UseSimArg.UseSimulation)
      {
        if (GD.Settings.MirrorLeftRight || GD.Settings.MirrorUpDown)
        {
          SimulateMirror(aLastStripes,
                         GD.Settings.MirrorLeftRight,
                         GD.Settings.MirrorUpDown,
                         GD.Settings.StripeWidthPerCamera,
                         GD.Settings.CameraStripeHeight_lines);
        }
      }
      #endregion Simulate Mirror
      // In capture-only-without-display mode the buffers are released at once, and nothing is
      // copied, displayed, inspected or evaluated.
      if (GD.Production.CaptureOnlyWithoutDisplay)
      {
        unlockBufferAction(); //for job mode we don't need dynamic parameters  
      }
      else
      {
        // Transfer the data for display and quality control
        ProcessCameraStripes(aLastStripes, aTopLines, aMissedTriggers, aHardwareTimestamp, missedTriggers, err, unlockBufferAction);
      }

      // The raw stripes and the sync-LED values are recorded. Those values are the ones from this
      // frame's ProcessSingleStripeOnEagleView when it ran, otherwise whatever an earlier frame
      // left.
      if (GD.CameraStreamWriter.IsRecordingOn)
      {
        GD.CameraStreamWriter.Record(aLastStripes, GD.Settings.CameraStripeHeight_lines, GD.Production.NumberOfLinesToSkipFromTopDuringCopyStripe, GD.Statistic.AccumulatedLines0, syncLedsState, syncLedsStateError);
      }
    }
    /// <summary>
    /// Handles one stripe frame with the same steps as the overload above, except that buffers are
    /// released through UnlockAllBuffers instead of a supplied callback.
    /// </summary>
    protected override void doEventCameraFrame(
      IntPtr[] aLastStripes,
      long[] aTopLines,
      int[] aMissedTriggers,
      long aHardwareTimestamp,
      EmergencyError err)
    {

      // Determine how many trigger we have missed
      int missedTriggers = 0;
      for (int CameraNum = 0; CameraNum < NumberOfStripeCamerasExpected; ++CameraNum)
      {
        if (missedTriggers < aMissedTriggers[CameraNum]) { missedTriggers = aMissedTriggers[CameraNum]; }
        aTopLines[CameraNum] = (int)stripedBitmapRingBufferSnapshot.ApplyOffset(aTopLines[CameraNum], GD.Settings.CameraStripeHeight_lines * aMissedTriggers[CameraNum]);
      }
      missedTriggers = missedTriggers * GD.Settings.CameraStripeHeight_lines;

      //Generate some dummy defects for debugging purposes
      if (mEmergencyGenerateDefects > 0)
      {
        foreach (var t in aLastStripes)
        {
          nqImaging.FillStripe(t, GD.Settings.StripeWidthPerCamera, 1, GD.Settings.CameraStripeHeight_lines + 1);
          --mEmergencyGenerateDefects;
        }
      }

      #region Draw LEDs for testing purposes
      // We have to draw the LED codes in this thread, before the pointer
      // to the buffer is passed to the other thread for further processing
      if (CommandLineParser.Arguments.Instance["TcLedSimulationLeft"].IsSet ||
          CommandLineParser.Arguments.Instance["TcLedSimulationRight"].IsSet)
      {
        // Where to start drawing the LED code (always at the left hand side and right hand side)
        int startPosition_px = CommandLineParser.Arguments.Instance["TcLedSimulationLeft"].IsSet
                                 ? simulatedLedCodePadding
                                 : GD.Settings.StripeWidthPerCamera - simulatedLedCodePadding;
        int distance_px = CommandLineParser.Arguments.Instance["TcLedSimulationLeft"].IsSet
                            ? -simulatedLedCodeDistance
                            : simulatedLedCodeDistance;
        {
          // Draw master camera
          IntPtr stripeMaster = aLastStripes[0]; //[Pointer of Memory]

          if (LocateLedsInCalibrationMode)
          {
            // Draw 'crosshairs' in mode 323
            nqFastMemoryDraw.Draw4LEDOnOff(stripeMaster,
                                           GD.Settings.StripeWidthPerCamera,
                                           GD.Settings.CameraStripeHeight_lines,
                                           startPosition_px,
                                           distance_px,
                                           true,
                                           true,
                                           true,
                                           true);
          }
          else
          {
            nqFastMemoryDraw.DrawLEDCode(stripeMaster,
                                         GD.Settings.StripeWidthPerCamera,
                                         GD.Settings.CameraStripeHeight_lines,
                                         startPosition_px,
                                         distance_px,
                                         generatedLEDCode);

            if (generatedLEDCode > 0)
            {
              // This overload logs RepeatCount from the roll counter, whereas the callback
              // overload logs RepeatIndex.
              int currentDrawLEDCode = m_RollCounter.RepeatCount;
              Console.WriteLine(String.Format("currentDrawLEDCode={0}, lastDrawLEDCode={1}, Difference={2}",
                currentDrawLEDCode, lastDrawLEDCode, (lastDrawLEDCode - currentDrawLEDCode)));
              lastDrawLEDCode = currentDrawLEDCode;
            }
            double cameraDistBetweenImages_Double = GD.Settings.TraversingCamera_CorrectedDistanceBetweenImages_StripeCameraLinesDouble;
            int triggerOffset_lines = (int)Math.Round((GetTriggerOffset_mm() / GD.Settings.CameraResolution_mm) * GD.Settings.StripeCamera_StaticStripeCorrectionFactor);

            long triggerIndex = (int)((double)(GD.Statistic.AccumulatedLines0) / cameraDistBetweenImages_Double);
            int toTriggerDist_lines = (int)(GD.Statistic.AccumulatedLines0 - (triggerIndex * cameraDistBetweenImages_Double));

            // Simulation of CylinderLED code redrawn
            int boardHeight = GD.Settings.CameraStripeHeight_lines;
            int boardIndex = toTriggerDist_lines / boardHeight;

            int triggerIndexPlus1 = (int)((toTriggerDist_lines + boardHeight) / cameraDistBetweenImages_Double);
            int toTriggerDistPlus1 = (int)(toTriggerDist_lines + boardHeight - (triggerIndexPlus1 * cameraDistBetweenImages_Double));

            bool boardContainsTP = toTriggerDist_lines < toTriggerDistPlus1 && triggerOffset_lines >= toTriggerDist_lines && triggerOffset_lines < toTriggerDistPlus1;
            bool boardContainsTPAfterOpenGap = toTriggerDist_lines > toTriggerDistPlus1 && (triggerOffset_lines < toTriggerDistPlus1 || !(triggerOffset_lines < toTriggerDist_lines));
            if (boardContainsTP || boardContainsTPAfterOpenGap)
            {
              int cylinderLineInStripe;
              if (boardContainsTP)
              {
                cylinderLineInStripe = triggerOffset_lines - toTriggerDist_lines;
              }
              else
              {
                if (triggerOffset_lines >= toTriggerDist_lines)
                {
                  cylinderLineInStripe = triggerOffset_lines - toTriggerDist_lines;
                }
                else
                {
                  cylinderLineInStripe = (int)(triggerOffset_lines + ((cameraDistBetweenImages_Double - 1) - toTriggerDist_lines));
                }
              }
              if (cylinderLineInStripe >= boardHeight)
              {
                throw new InvalidOperationException($"cylinderLineInStripe = {cylinderLineInStripe}, cylinderLineInStripe>={boardHeight}");
              }

              Console.WriteLine((triggerIndex * GD.Settings.TraversingCamera_CorrectedDistanceBetweenImages_StripeCameraLinesRounded
                                   + (boardIndex * boardHeight)
                                   + cylinderLineInStripe).ToString());

              double triggerAbsolutePosition_mm = cylinderLineInStripe * GD.Settings.CameraResolution_mm;

              generatedLEDCode = (int)(triggerAbsolutePosition_mm / GD.SystemSettings.TraversingCameraSyncLedsResolution_mm
                                         / GD.Settings.StripeCamera_StaticStripeCorrectionFactor);
              generatedLEDCode++;
            }
            else
            {
              generatedLEDCode = 0;
            }

          }
        }
      }
      #endregion Draw LEDs for testing purposes

      #region Simulate Mirror
      if (CommandLineParser.UseSimArg.UseSimulation)
      {
        if (GD.Settings.MirrorLeftRight || GD.Settings.MirrorUpDown)
        {
          SimulateMirror(aLastStripes,
                         GD.Settings.MirrorLeftRight,
                         GD.Settings.MirrorUpDown,
                         GD.Settings.StripeWidthPerCamera,
                         GD.Settings.CameraStripeHeight_lines);
        }
      }
      #endregion Simulate Mirror
      if (GD.Production.CaptureOnlyWithoutDisplay)
      {
        // Buffers are released directly because ProcessCameraStripes, which would otherwise
        // release them, is skipped.
        UnlockAllBuffers(aLastStripes); //for job mode we don't need dynamic parameters  
      }
      else
      {
        // Transfer the data for display and quality control
        ProcessCameraStripes(aLastStripes, aTopLines, aMissedTriggers, aHardwareTimestamp, missedTriggers, err);
      }

      if (GD.CameraStreamWriter.IsRecordingOn)
      {
        GD.CameraStreamWriter.Record(aLastStripes, GD.Settings.CameraStripeHeight_lines, GD.Production.NumberOfLinesToSkipFromTopDuringCopyStripe, GD.Statistic.AccumulatedLines0, syncLedsState, syncLedsStateError);
      }
    }

    /// <summary>
    /// Passes the expected stripe-camera count so the statistics synchronise every camera's
    /// counters.
    /// </summary>
    public override void doSynchroniseStatisticCounters()
    {
      GD.Statistic.SynchroniseStatisticCounters(NumberOfStripeCamerasExpected);
    }

    /// <summary>
    /// Simulate horizontal and/or vertical mirroring
    /// </summary>
    private static void SimulateMirror(
        IntPtr[] aLastStripes,
        bool aHMirror,
        bool aVMirror,
        int aWidth,
        int aHeight)
    {
      // aLastStripes contains pointers
      foreach (IntPtr p in aLastStripes)
      {
        // Mirrors each camera stripe in place, one after another, with the same width, height and
        // axes.
        SimulateMirror(p, aHMirror, aVMirror, aWidth, aHeight);
      }
    }

    /// <summary>
    /// Simulate horizontal and/or vertical mirroring
    /// </summary>
    private static unsafe void SimulateMirror(
      IntPtr aStripe,
      bool aHMirror,
      bool aVMirror,
      int aWidth,
      int aHeight)
    {
      // Treats the stripe as 32-bit pixels; p1 walks forward from the start, and p2 starts at the
      // partner position for the chosen axes. Each step swaps the two pixels.
      void* pv = aStripe.ToPointer();
      uint* pvOrg = (uint*)pv;

      uint* p1 = (uint*)pv;
      uint* p2 = pvOrg;

      // Unless a branch below overrides it, p1 moves one pixel per inner step and p2 moves by
      // p2RowIncrement. After each row, shovel is added to p1 and p1RowIncrement is added to p2.
      long loopUntil = aWidth / 2;
      long rows = aHeight / 2;
      int innerCount = 0;
      int cycles = 0;

      long innerIncrement = 1;
      long shovel = aWidth / 2;

      long p2RowIncrement = 0;
      long p1RowIncrement = 0;

      // Horizontal only: each row swaps its first half with its mirrored second half. With an 8 px
      // width, p1 covers columns 0..3 and p2 covers 7..4. Then p1 jumps 4 to the next row start,
      // and p2 jumps 12, from 3 to 15, the end of the next row.
      if (aHMirror && !aVMirror)
      {
        innerCount = (int)loopUntil;
        cycles = aHeight;
        shovel = loopUntil;
        p2RowIncrement = -1;
        p1RowIncrement = 3 * loopUntil;
        p2 = pvOrg + (aWidth - 1);
      }
      else if (!aHMirror && aVMirror)
      {
        // Vertical only: whole rows are swapped top with bottom for height/2 pairs. p2 moves
        // forward along its row, then steps back two rows (-2 * width) to the row above the one
        // just swapped.
        innerCount = aWidth;
        cycles = (int)rows;
        shovel = 0;
        p2RowIncrement = 1;
        p1RowIncrement = -2 * aWidth;
        p2 = pvOrg + (aHeight - 1) * aWidth;
      }
      else if (aHMirror && aVMirror)
      {
        // Both axes: the image is treated as one flat pixel array, and pixel i is swapped with
        // pixel N-1-i across the first height/2 rows, which rotates it by 180 degrees. No per-row
        // jumps are needed.
        innerCount = aWidth;
        cycles = (int)rows;
        shovel = 0;
        p2RowIncrement = -1;
        p1RowIncrement = 0;
        p2 = pvOrg + (aHeight - 1) * aWidth + (aWidth - 1);
      }
      else
      {
        // At least one axis must be set; callers in this class check this before calling.
        throw new ArgumentException("Either aVMirror or aHMirror must be true!");
      }

      // Each cycle runs innerCount swaps and then the row jumps described above.
      for (int rownu = 0; rownu < cycles; rownu++)
      {
        for (int p = 0; p < innerCount; p++)
        {
          uint temp = *p2;
          *p2 = *p1;
          *p1 = temp;

          p1 += innerIncrement;
          p2 += p2RowIncrement;
        }
        p1 += shovel;
        p2 += p1RowIncrement;
      }
    }

    /// <summary>
    /// Gives the base class the hardware-based short-average machine speed.
    /// </summary>
    protected override double GetCurrentSpeed_m_per_sec()
    {
      return GD.Statistic.HardwareBasedShortAverageMachineSpeed_m_per_sec;
    }

    /// <summary>
    /// In simulation the minimum speed for missed-trigger detection is 0, so detection is never
    /// held back by speed; otherwise the fixed value below applies.
    /// </summary>
    protected override double GetMinSpeedMissedTriggerDetect_m_per_sec()
    {
      if (CommandLineParser.UseSimArg.UseSimulation)
      {
        return 0;
      }
      else
      {
        return 0.8333333333333334;
      }
    }

    /// <summary>
    /// Subscribes to the traversing-camera stepper and reference events when the traversing-camera
    /// thread starts; doEventTraversingCameraThreadFinished removes the same three handlers.
    /// </summary>
    protected override void doEventTraversingCameraThreadInitialized()
    {
      GD.SystemProvider.TraversingCamera.StepperMotorStarted += TraversingCamera_StepperMotorStarted;
      GD.SystemProvider.TraversingCamera.StepperMotorStopped += TraversingCamera_StepperMotorStopped;
      GD.SystemProvider.TraversingCamera.ForceTakeNewReferenceImage += TraversingCamera_ForceTakeNewReferenceImage;
    }

    protected override void doEventTraversingCameraThreadFinished()
    {
      GD.SystemProvider.TraversingCamera.StepperMotorStarted -= TraversingCamera_StepperMotorStarted;
      GD.SystemProvider.TraversingCamera.StepperMotorStopped -= TraversingCamera_StepperMotorStopped;
      GD.SystemProvider.TraversingCamera.ForceTakeNewReferenceImage -= TraversingCamera_ForceTakeNewReferenceImage;
    }

    /// <summary>
    /// Event handlers only set volatile flags; the next traversing-camera frame reads them and
    /// decides whether to register or take a reference.
    /// </summary>
    void TraversingCamera_StepperMotorStopped(double currentPositionInMm)
    {
      stepperMotorStopped = true;
    }

    void TraversingCamera_StepperMotorStarted(double targetPositionInMm)
    {
      stepperMotorStarted = true;
    }

    void TraversingCamera_ForceTakeNewReferenceImage()
    {
      traversingCameraForceTakeNewReferenceImage = true;
    }

    /// <summary>
    /// Handles one traversing-camera image: copies it into a free slot of the image ring, may
    /// recompute the registration column, builds the partial-line averages, takes a reference or
    /// registers against it, corrects the trigger offset, and announces the slot index.
    /// </summary>
    protected override void doEventTraversingCameraFrame(IntPtr lastImage)
    {
      // Takes a snapshot of both motor flags once, so every decision in this frame uses the same
      // state even if events arrive during processing.
      bool isStepperMotorStopped = stepperMotorStopped;
      bool isStepperMotorStarted = stepperMotorStarted;
      GD.TCProduction.IncrementNumberOfImages();
      int retryCount = 0;
      bool acquired = false;
      // Searches from the slot after the last used one. With 4 slots and last index 3, the search
      // starts at 0 and then tries 1, 2, 3.
      int newImageIndex = (lastTraversingCameraImageIndex + 1) % GD.Settings.NumberOfTubeScanImageBuffersForTraversingCamera;
      // Tries each slot at most once; a slot whose write lock is busy is skipped rather than
      // waited for.
      while (!acquired && retryCount < GD.Settings.NumberOfTubeScanImageBuffersForTraversingCamera)
      {
        // A timeout of 0 makes this a non-blocking attempt, so a reader still holding the slot
        // never stalls the camera thread.
        acquired = GD.Memory.TraversingCameraImageReaderWriterLockSlims[newImageIndex].TryEnterWriteLock(0);
        if (acquired)
        {
          try
          {
            GD.Memory.TraversingCameraImages[newImageIndex].FromIntPtr(lastImage);
          }
          finally
          {
            GD.Memory.TraversingCameraImageReaderWriterLockSlims[newImageIndex].ExitWriteLock();
          }
          int imageWidth = GD.SystemSettings.TraversingCameraConfiguration.CameraImage.ImageWidth;
          int imageHeight = GD.SystemSettings.TraversingCameraConfiguration.CameraImage.ImageHeight;

          // A reference is recorded when one is forced while the motor has not started, or when
          // the motor has both started and stopped, that is once a traverse has finished.
          bool recordReferenceImage =
            (traversingCameraForceTakeNewReferenceImage && !isStepperMotorStarted) ||
            (isStepperMotorStarted && isStepperMotorStopped);
          // While the motor is moving (started, not yet stopped), no reference is taken and no
          // registration runs.
          bool doImageStabilization = isStepperMotorStarted && !isStepperMotorStopped;
          // The forced-reference request is used up by this frame whatever the outcome.
          traversingCameraForceTakeNewReferenceImage = false;

          // A pending request from production or from the quality-fail counter also leads to a
          // reference, but never while the motor is moving.
          bool takeReferenceImage = (GD.TCProduction.TakeReferenceImage || recordReferenceImage) && !doImageStabilization;
          // Only passed to ComputeTraversingCameraImages below, as its animation argument.
          bool animatePartialLines = GD.TCProduction.ImageStabilizationEnabled && !doImageStabilization;

          ReaderWriterLockSlim imageLock = GD.Memory.TraversingCameraImageReaderWriterLockSlims[newImageIndex];
          ExclusiveNativeBuffer inputData = GD.Memory.TraversingCameraImages[newImageIndex];

          bool optimizeX = GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.AllowDynamicCalculationOfYRegistrationZone;
          bool doAveraging = GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.DynamicXOffsetCalculationMethodAveragingEnabled;
          double minRegistrationQuality = GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.MinRegistrationQuality;
          // In the non-averaging method, the left/right skip margins are rebuilt from the
          // midpoint-relative search area before the reference image is searched. With a 640 px
          // width (centre 320), LeftFromMidpointPx 100 gives a left margin of 220.
          if (optimizeX && takeReferenceImage && !doAveraging)
          {
            int centerCol = GD.SystemSettings.TraversingCameraConfiguration.CameraImage.ImageWidth >> 1;
            // Both margins are centre minus the configured offset; the result is written back into
            // the shared settings object.
            GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.SkipMargin.Left = centerCol - GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.SearchAreaParameters.LeftFromMidpointPx;
            GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.SkipMargin.Right = centerCol - GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.SearchAreaParameters.RightFromMidpointPx;

            // A negative margin is clamped to 0, and the search parameter is set to the centre
            // value so the settings stay consistent. For example, RightFromMidpointPx 400 at
            // centre 320 becomes margin 0 and parameter 320.
            if (GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.SkipMargin.Left < 0)
            {
              GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.SkipMargin.Left = 0;
              GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.SearchAreaParameters.LeftFromMidpointPx = centerCol;
            }
            if (GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.SkipMargin.Right < 0)
            {
              GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.SkipMargin.Right = 0;
              GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.SearchAreaParameters.RightFromMidpointPx = centerCol;
            }
          }
          // The registration column is only recomputed when a reference image is being taken.
          if (optimizeX)
          {
            if (takeReferenceImage)
            {
              bool locked = false;
              try
              {
                // A non-blocking read lock; if another thread holds the slot, the column search is
                // skipped for this frame and the earlier column remains.
                locked = imageLock.TryEnterReadLock(0);
                if (locked)
                {
                  ExclusiveNativeBuffer buffer = inputData;
                  buffer.ColumnsInUse = buffer.Width;
                  buffer.RowsInUse = buffer.Height;
                  if (doAveraging)
                  {
                    averagingTask.DoOptimizeXPosition = GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.AveragingOptimizeXPosition;
                    averagingTask.AllowedQualityLossPercentage = GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.AveragingOptimizeXPositionMaximumAllowedQualityLossPercentage;
                    buffer.Lock();
                    averagingTask.Run(buffer.MemoryPtr, IntPtr.Zero, buffer.Stride, buffer.Width, buffer.Height);
                    buffer.Unlock();
                    // Centres the registration columns on the best matching area, clamped at 0.
                    // Mid X 300 with 64 columns gives first column 268; mid X 20 gives 0.
                    GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.FirstDynamicColumn = Math.Max(0, averagingTask.Result.BestMatchingArea.MidX() -
                        GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.NumberOfColumns / 2);
                  }
                  else
                  {
                    int left;
                    int right;
                    int top;
                    int bottom;

                    left = GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.SkipMargin.Left;
                    right = GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.SkipMargin.Right;
                    top = GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.SkipMargin.Top;
                    bottom = GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.SkipMargin.Bottom;

                    // The edge search uses the margins just computed; its X result becomes the
                    // first dynamic column directly.
                    nqEdgeMathTemplate.Instance.SetParams(imageWidth, imageHeight, 256, left, top, right, bottom, 0.25, 0.75);
                    double maxAbsSum = 0;
                    int resultX = 0;
                    int resultY = 0;
                    nqEdgeMath.MakeLogFromGrayscale2SSE2_DiffOfLogOfShrink_double(buffer, nqEdgeMathTemplate.Instance.MorphBuffers, nqEdgeMathTemplate.Instance.ChannelBuffers, nqEdgeMathTemplate.Instance.TempBuffer, 256, left, right, top, bottom, ref maxAbsSum, nqEdgeMathTemplate.Instance.Ysums, nqEdgeMathTemplate.Instance.Xsums, nqEdgeMathTemplate.Instance.Lookup, nqEdgeMathTemplate.Instance.Weight_x, nqEdgeMathTemplate.Instance.Weight_y, ref resultX, ref resultY);
                    GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.FirstDynamicColumn=resultX;
                  }
                  // Notifies listeners of the registration area after either search method has
                  // updated the settings.
                  GD.SystemProvider.TraversingCamera.RaiseRegistrationAreaChangedEvent(GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.RegistrationArea);
                }
              }
              finally
              {
                if (locked)
                {
                  imageLock.ExitReadLock();
                }
              }
            }
          }

          // Read after the possible update above, so a new reference uses the column chosen in
          // this frame.
          int firstColumn = GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.FirstColumn;
          int numColimns = GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.NumberOfColumns;

          int averageBufferPartialLineHeight = 0;
          // Builds partial-line averages of the image over the chosen columns and, when taking a
          // reference, refreshes the reference averages as well. Several production fields are
          // passed by ref and updated by this call, including averageBufferPartialLineHeight,
          // which is used to index the live buffer later.
          bool computed = nqTraversingCameraCode.Instance.ComputeTraversingCameraImages(
            imageLock,
            inputData,
            imageWidth,
            GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.SearchWindowHeight,
            GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.ReferencePatternHeight,
            ref GD.TCProduction.ReferenceImagePartialLineAverage_Length,
            firstColumn,
            numColimns,
            GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.PartialLineAverageThreshold,
            ref GD.TCProduction.LiveImagePartialLineAverage,
            animatePartialLines,
            takeReferenceImage,
            ref GD.TCProduction.ReferenceImagePartialLineAverage,
            ref GD.TCProduction.LiveImagePartialLineAverage_Length,
            ref averageBufferPartialLineHeight);


          // Stays int.MinValue unless a graphic registration succeeds; it is passed to the
          // new-image event.
          int imageQualityV_px = int.MinValue;
          if (computed)
          {
            // A stop seen in this frame ends the traverse cycle, so both flags are cleared and the
            // next move starts from a clean state.
            if (isStepperMotorStopped)
            {
              stepperMotorStopped = false;
              stepperMotorStarted = false;
            }

            // A new reference replaces the stored reference image under its lock, resets the image
            // statistics and the fail counter, and clears the pending request.
            if (takeReferenceImage)
            {
              if (GD.Settings.GenerateDebugImages)
              {
                string debugFileName = nqFile.TraverseCameraReferenceImageFileName;
                nqUtilities.SaveBufferCR(inputData, nqDirectory.pathDebug, debugFileName, inputData.Width, inputData.Height);

                debugFileName = nqFile.TraverseCameraReferenceComputationFileName;
                nqUtilities.SaveInt32Array(GD.TCProduction.ReferenceImagePartialLineAverage, nqDirectory.pathDebug, debugFileName, averageBufferPartialLineHeight, GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.ReferencePatternHeight);
              }

              lock (GD.Memory.TraversingCameraReferenceImageLock)
              {
                GD.Memory.TraversingCameraReferenceImage.CopyContent(inputData);
              }

              // Resetting here means failures seen against the old reference do not count toward
              // the next forced reference.
              GD.TCProduction.ResetImageStatistic();
              numberOfRegistrationQualityFails = 0;
              GD.TCProduction.TakeReferenceImage = false;
              GD.TCProduction.NumberOfReferenceImagesTakenSinceLastProgramReset++;
            }
            // Registration runs only with stabilization enabled and the motor not moving.
            if (GD.TCProduction.ImageStabilizationEnabled && !doImageStabilization)
            {
              bool similarEnough_OR_SkipRegistration = false;
              bool goodQuality = false;


              // With averaging enabled, a non-reference frame is first compared to the averaging
              // reference, and that similarity decides whether the registration is accepted.
              if (!takeReferenceImage && optimizeX && doAveraging)
              {
                bool locked = false;
                try
                {
                  locked = imageLock.TryEnterReadLock(0);
                  if (locked)
                  {
                    ExclusiveNativeBuffer buffer = inputData;
                    buffer.Lock();
                    double s = averagingTask.CheckSimilarity(buffer.MemoryPtr, buffer.Stride, buffer.Width, buffer.Height, GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.ReferencePatternHeight);
                    // A NaN similarity marks the frame as not similar but also as good quality, so
                    // it is rejected without counting as a failure.
                    if (Double.IsNaN(s))
                    {
                      similarEnough_OR_SkipRegistration = false;
                      goodQuality = true;
                    }
                    else
                    {
                      similarEnough_OR_SkipRegistration = s >= GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.AveragingSimilarityThreshold;
                    }
                    buffer.Unlock();
                  }
                }
                finally
                {
                  if (locked)
                  {
                    imageLock.ExitReadLock();
                  }
                }
              }
              int registrationY = 0;
              // The vertical registration offset and its quality are always computed, even when
              // the similarity above already decided acceptance.
              double registrationQuality = nqTraversingCameraCode.Instance.ComputeTraversingCameraRegistration(
                  GD.TCProduction.ReferenceImagePartialLineAverage,
                  GD.TCProduction.LiveImagePartialLineAverage,
                  GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.ReferencePatternHeight,
                  GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.SearchWindowHeight,
                  ref registrationY);
              // Without averaging, acceptance depends only on the registration quality reaching
              // the configured minimum.
              if (!(optimizeX && doAveraging))
              {
                similarEnough_OR_SkipRegistration = registrationQuality >= minRegistrationQuality;
              }
              // Graphic registration is switched off only when both the sensor and the hardware
              // signal are enabled; registration is then forced to succeed with a zero offset.
              bool useGraphic = !GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.UseSensor || !GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.UseHardwareSignal;
              if (!useGraphic)
              {
                registrationY = 0;
                similarEnough_OR_SkipRegistration = true;
              }

              // The published values keep the computed quality even when the offset was forced to
              // 0.
              GD.TCProduction.ImageStabilizationRegistrationY = registrationY;
              GD.TCProduction.ImageStabilizationRegistrationQuality = registrationQuality;

              log.Trace("TraversingCamera: registration Y = {0}", registrationY);
              log.Trace("TraversingCamera: registration quality = {0}", registrationQuality);

              if (similarEnough_OR_SkipRegistration)
              {
                if (useGraphic)
                {
                  // The sign is +1 when exactly one of the opposite-orientation and mirror-up-down
                  // options is set, otherwise -1.
                  int useOppositeDirection = GD.Settings.WebViewingSetting.TraversingCameraOppositeYOrientations ^ GD.Settings.WebViewingSetting.TraversingCameraMirrorUpDown ? 1 : -1;

                  // Adjusts the trigger offset by the proportional part of the vertical error.
                  // Offset 3 px, 0.2 mm per pixel, proportional 0.5 and sign -1 give -0.3 mm.
                  ChangeTriggerOffset_mm(useOppositeDirection * registrationY * GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Resolution_mm *
                      GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.VerticalRegistrationOffsetProportionalPart,
                      GD.Settings.TraversingCamera_DistanceBetweenImages_mm,
                      GD.Settings.TraversingCamera_IsHardwareFullResolutionMode,
                      GD.SystemSettings.TraversingCamera_EncoderResolution_mm);
                  imageQualityV_px = registrationY;
                  // Copies ReferencePatternHeight rows of the live average, starting at the
                  // matched row (averageBufferPartialLineHeight + registrationY), into the
                  // reference average, so the next registration compares against the latest
                  // matched pattern.
                  MSVCRT.MemCpy(GD.TCProduction.ReferenceImagePartialLineAverage, (GD.TCProduction.LiveImagePartialLineAverage + ((averageBufferPartialLineHeight + registrationY) * sizeof(int))), (ulong)GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.ReferencePatternHeight * sizeof(int));
                }
                // Any accepted registration, graphic or forced, resets the consecutive-fail count.
                numberOfRegistrationQualityFails = 0;
              }
              else
              {
                // Failures are counted only when the rejection was not the NaN good-quality case.
                if (!goodQuality)
                {
                  numberOfRegistrationQualityFails++;
                  // When the limit is reached, a reference is requested; it is taken on a later
                  // frame when the motor is not moving.
                  if (numberOfRegistrationQualityFails >= GD.SystemSettings.TraversingCameraConfiguration.CameraImage.Stabilization.NumberOfRegistrationQualityFailsBeforeTakingANewReferenceImage)
                  {
                    GD.TCProduction.TakeReferenceImage = true;
                  }
                }

              }
            }
          }
          else
          {
            // Reached when ComputeTraversingCameraImages reports failure; the slot still becomes
            // the last used index below.
            log.Warn("Traversing camera image with index {0} can't belocked and processed inside TraversingCameraWindowWPF.RegisterTraversingCameraImage", newImageIndex);
          }
          // Marks this slot as the newest image, so the next frame starts searching from the slot
          // after it.
          lastTraversingCameraImageIndex = newImageIndex;
          // The new-image event is only raised when production asks for it and a handler is
          // attached; the handler receives the slot index and the registration offset (or
          // int.MinValue).
          if (GD.Production.RaiseNewTraversingCameraImageEvent && _TraversingCameraNewImageEvent != null)
          {
            _TraversingCameraNewImageEvent(newImageIndex, imageQualityV_px);
          }
        }
        else
        {
          retryCount++;
          newImageIndex = (newImageIndex + 1) % GD.Settings.NumberOfTubeScanImageBuffersForTraversingCamera;
        }
      }
      // Every slot was write-locked by readers during the search, so this image is dropped.
      if (retryCount == GD.Settings.NumberOfTubeScanImageBuffersForTraversingCamera)
      {
        log.Warn("uEyeThread.TraversingCameraThreadMain: Could not find a free buffer in GD.Memory.TraversingCameraImages.");
      }
    }

    #endregion

    #region Callbacks
    /// <summary>
    /// Called every time a new stripe has arrived
    /// </summary>
    private void ProcessCameraStripes(
      IntPtr[] aLastStripes,
      long[] aTopLines,
      int[] aMissedTriggers,
      long aHardwareTimestamp,
      int aMaxStripeCorrectionLines,
      EmergencyError err,
      Action unlockBufferAction)
    {
      // Copy the cam stripes to our buffer
      StoreStripes(stripedBitmapRingBufferSnapshot, aTopLines, aLastStripes);

      // Copies the stripes into the snapshot ring first, then publishes the master stripe only
      // when a traversing camera is expected or its GUI simulation is on; that step also runs the
      // sync-LED calibration and decoding.
      if (TraversingCameraExpected || CommandLineParser.Arguments.Instance["TcGuiSimulation"].IsSet)
      {
        // Draw the new stripe in Eagle view
        ProcessSingleStripeOnEagleView(aLastStripes, aTopLines);
      }

      // Everything that reads the camera buffers must come before this call; later steps use only
      // copied data, statistics and queues.
      unlockBufferAction(); // From here on (below) the ring buffer must not be accessed because aLastStripes may contain delivered pointers of ring buffer

      // Process the defect queue as long as we haven't entered deactivated mode
      if (!GD.Production.CaptureOnly)
      {
        // Update some statistics about trigger counts and missed trigger and update AccumulatedLines and ProcessedLines
        GD.Statistic.NewStripeArrived(aMissedTriggers, (ulong)aHardwareTimestamp, acquiredLines, NumberOfStripeCamerasExpected);

        // Bring up warning messages if we are in unlocked mode
        if (aMaxStripeCorrectionLines > 0)
        {
          log.Warn("Lock area at AccumulatedLines {0} for missing trigger for {1} lines.", GD.Statistic.AccumulatedLines, aMaxStripeCorrectionLines);
        }

        // Do the quality control
        if (GD.SystemSettings.LocklessRingBuffer)
        {
          // Lockless mode: stripe metadata for cameras 0 and 1 goes into StripeData, and the same
          // shared dummy task is queued each time. Indexes 0 and 1 are read for both cameras here,
          // so the missed-trigger array must have at least two entries.
          CamerasStripeData e1 = default(CamerasStripeData);
          e1.Cam1.AcquiredLines = acquiredLines[0];
          e1.Cam1.AccumulatedLines = Brilato.Core.GD.Statistic.AccumulatedLines[0];
          e1.Cam1.MasterCorrectionLines = aMissedTriggers[0] * Brilato.Core.GD.Settings.CameraStripeHeight_lines;

          e1.Cam2.AcquiredLines = acquiredLines[1];
          e1.Cam2.AccumulatedLines = Brilato.Core.GD.Statistic.AccumulatedLines[1];
          e1.Cam2.MasterCorrectionLines = aMissedTriggers[1] * Brilato.Core.GD.Settings.CameraStripeHeight_lines;

          e1.MaxCorrectionLines = aMaxStripeCorrectionLines;
          e1.Error = err;

          this.StripeData.Append(ref e1);
          Brilato.Core.SequentialTasks.ConcurrentTasks.Add(dummy);
        }
        else
        {
          // Locking mode: a new inspection task carries copies of the per-camera line counts for
          // cameras 0 and 1.
          BlockingCollection<SequentialTask> c = Brilato.Core.SequentialTasks.ConcurrentTasks;

          NormalInspectionTask t = new NormalInspectionTask();
          t.AcquiredLines = new[] { acquiredLines[0], acquiredLines[1] };
          t.AccumulatedLines = new long[] { Brilato.Core.GD.Statistic.AccumulatedLines[0], Brilato.Core.GD.Statistic.AccumulatedLines[1] };
          t.MaxCorrectionLines = aMaxStripeCorrectionLines;
          t.MasterCorrectionLines = new int[] { aMissedTriggers[0] * Brilato.Core.GD.Settings.CameraStripeHeight_lines, aMissedTriggers[1] * Brilato.Core.GD.Settings.CameraStripeHeight_lines };
          t.Error = err;

          c.Add(t);
        }
        m_cameraEventService.FireAcquiredLine();
      }

      bool isSetSignal;
      bool doBreakAtFinalStop;
      bool doMachineStopAtFinalStop;

      if (!GD.Production.CaptureOnly)
      {
        // Both queues are evaluated on every processed stripe; either one becoming ready triggers
        // a single I/O refresh.
        bool defectSignalReady = ProcessDefectsQueue(out isSetSignal);
        doBreakAtFinalStop = ProcessFinalStopQueue(out doMachineStopAtFinalStop);

        if (defectSignalReady | doBreakAtFinalStop)
        {
          m_ioController.Refresh(false);
        }

        // In simulation, a machine stop or a set defect signal raises the simulation stop event
        // instead of acting on hardware.
        if (UseSimulation && (doMachineStopAtFinalStop || isSetSignal))
        {
          DangerousStopSimulation();
        }
      }

      // Moves each camera's top line one stripe ahead in the caller's array; this is the second
      // adjustment per frame, after the missed-trigger shift in doEventCameraFrame.
      for (int currentCamera = 0; currentCamera < NumberOfStripeCamerasExpected; ++currentCamera)
        aTopLines[currentCamera] = (int)stripedBitmapRingBufferSnapshot.ApplyOffset(aTopLines[currentCamera], GD.Settings.CameraStripeHeight_lines);
    }

    /// <summary>
    /// Same steps as the overload above, except that buffers are released through UnlockAllBuffers
    /// and tasks are always queued as NormalInspectionTask objects, whatever the lockless setting.
    /// </summary>
    private void ProcessCameraStripes(
      IntPtr[] aLastStripes,
      long[] aTopLines,
      int[] aMissedTriggers,
      long aHardwareTimestamp,
      int aMaxStripeCorrectionLines,
      EmergencyError err)
    {
      // Copy the cam stripes to our buffer
      StoreStripes(stripedBitmapRingBufferSnapshot, aTopLines, aLastStripes);

      if (TraversingCameraExpected || CommandLineParser.Arguments.Instance["TcGuiSimulation"].IsSet)
      {
        // Draw the new stripe in Eagle view
        ProcessSingleStripeOnEagleView(aLastStripes, aTopLines);
      }
      // The buffers are released only after copying and the eagle-view read of the master stripe.
      UnlockAllBuffers(aLastStripes); // From here on (below) the ring buffer must not be accessed because aLastStripes may contain delivered pointers of ring buffer

      // Process the defect queue as long as we haven't entered deactivated mode
      if (!GD.Production.CaptureOnly)
      {
        // Update some statistics about trigger counts and missed trigger and update AccumulatedLines and ProcessedLines
        GD.Statistic.NewStripeArrived(aMissedTriggers, (ulong)aHardwareTimestamp, acquiredLines, NumberOfStripeCamerasExpected);

        // Bring up warning messages if we are in unlocked mode
        if (aMaxStripeCorrectionLines > 0)
        {
          log.Warn("Lock area at AccumulatedLines {0} for missing trigger for {1} lines.", GD.Statistic.AccumulatedLines, aMaxStripeCorrectionLines);
        }

        // Do the quality control
        {
          // Reads cameras 0 and 1, so at least two stripe cameras' worth of entries are needed in
          // the arrays.
          BlockingCollection<SequentialTask> c = Brilato.Core.SequentialTasks.ConcurrentTasks;

          NormalInspectionTask t = new NormalInspectionTask();
          t.AcquiredLines = new[] { acquiredLines[0], acquiredLines[1] };
          t.AccumulatedLines = new long[] { Brilato.Core.GD.Statistic.AccumulatedLines[0], Brilato.Core.GD.Statistic.AccumulatedLines[1] };
          t.MaxCorrectionLines = aMaxStripeCorrectionLines;
          t.MasterCorrectionLines = new int[] { aMissedTriggers[0] * Brilato.Core.GD.Settings.CameraStripeHeight_lines, aMissedTriggers[1] * Brilato.Core.GD.Settings.CameraStripeHeight_lines };
          t.Error = err;

          c.Add(t);
        }
        m_cameraEventService.FireAcquiredLine();

      }

      bool isSetSignal;
      bool doBreakAtFinalStop;
      bool doMachineStopAtFinalStop;

      if (!GD.Production.CaptureOnly)
      {
        bool defectSignalReady = ProcessDefectsQueue(out isSetSignal);
        doBreakAtFinalStop = ProcessFinalStopQueue(out doMachineStopAtFinalStop);

        if (defectSignalReady | doBreakAtFinalStop)
        {
          m_ioController.Refresh(false);
        }

        if (UseSimulation && (doMachineStopAtFinalStop || isSetSignal))
        {
          DangerousStopSimulation();
        }
      }

      // Moves every camera's top line forward by one stripe, as the other overload does.
      for (int currentCamera = 0; currentCamera < NumberOfStripeCamerasExpected; ++currentCamera)
        aTopLines[currentCamera] = (int)stripedBitmapRingBufferSnapshot.ApplyOffset(aTopLines[currentCamera], GD.Settings.CameraStripeHeight_lines);
    }

    /// <summary>
    /// Raises the new image event for GUI display
    /// </summary>
    /// <param name="lastStripes"></param>
    /// <param name="topLines"></param>
    private void ProcessSingleStripeOnEagleView(IntPtr[] lastStripes, long[] topLines)
    {
      // Byte offset of the first displayed row in the master stripe (4 bytes per RGBA pixel). A
      // 2048 px stripe skipping 10 lines starts 81920 bytes in.
      int fourBytesPerRgbaPixel = GD.Settings.StripeWidthPerCamera * 4;
      int offsetOneStripeSource = GD.Production.NumberOfLinesToSkipFromTopDuringCopyStripe[0] * fourBytesPerRgbaPixel;

      IntPtr oneStripeSource = lastStripes[0] + offsetOneStripeSource;

      GD.Production.RaiseNewMasterCameraStripeOnEagleViewEvent(oneStripeSource);

      // After a certain time has passed turn the led off first and then ledOn
      if (TakeSyncLedsOffImage)
      {
        // Off phase: on its first call it switches calibration mode off and records the start
        // time; once the wait has passed, it captures the off image and hands over to the on
        // phase.
        DateTime currentDateTime = DateTime.UtcNow;
        // takeTraversingCameraSyncLedsImageStartTime is null between phases, which is what lets
        // each phase detect its first call.
        if (takeTraversingCameraSyncLedsImageStartTime == null)
        {
          LocateLedsInCalibrationMode = false;
          LocateLedsLive = false;
          SendSpecialModes(GD.Settings.TraversingCamera_IsHardwareFullResolutionMode);
          takeTraversingCameraSyncLedsImageStartTime = currentDateTime;
        }
        currentDateTime = DateTime.UtcNow;
        TimeSpan? elapsedTime = currentDateTime - takeTraversingCameraSyncLedsImageStartTime;
        TimeSpan waitBeforeLaeksCalibration = uEyeThreadClass.WaitBeforeTakingTraversingCameraSyncLedsImage;
        // Comparing with a null start time yields false, but the time was set just above, so the
        // check is meaningful here.
        if (elapsedTime >= waitBeforeLaeksCalibration)
        {
          // Captures the master stripe with the sync LEDs off into its dedicated buffer; with
          // debug images on, the buffer is also saved to disk.
          nqTraversingCameraCode.Instance.TakeTraversingCameraSyncLedsImage(GD.Memory.TraversingCameraMasterStripeSyncLedsOffImage,
                                                                       oneStripeSource,
                                                                       GD.Settings.CameraStripeHeight_lines,
                                                                       GD.Settings.StripeWidthPerCamera);
          if (GD.Settings.GenerateDebugImages)
          {
            nqUtilities.SaveBuffer(GD.Memory.TraversingCameraMasterStripeSyncLedsOffImage, nqDirectory.pathDebug, nqFile.TraversingCameraSyncLedsOffImageFileName);
          }

          TakeSyncLedsOffImage = false;
          takeTraversingCameraSyncLedsImageStartTime = null;
          // The on-phase block below runs in the same call and starts its own timer at once,
          // because the start time was just cleared.
          TakeSyncLedsOnImage = true;
        }

      }

      if (TakeSyncLedsOnImage)
      {
        DateTime currentDateTime = DateTime.UtcNow;
        // On phase: switches calibration mode on, so the simulated stripe shows all four LEDs,
        // waits the same time, captures the on image, and signals that calibration is complete.
        if (takeTraversingCameraSyncLedsImageStartTime == null)
        {
          LocateLedsInCalibrationMode = true;
          LocateLedsLive = false;
          SendSpecialModes(GD.Settings.TraversingCamera_IsHardwareFullResolutionMode);
          takeTraversingCameraSyncLedsImageStartTime = currentDateTime;
        }

        currentDateTime = DateTime.UtcNow;
        TimeSpan? elapsedTime = currentDateTime - takeTraversingCameraSyncLedsImageStartTime;
        TimeSpan waitBeforeLaeksCalibration = uEyeThreadClass.WaitBeforeTakingTraversingCameraSyncLedsImage;
        if (elapsedTime >= waitBeforeLaeksCalibration)
        {
          nqTraversingCameraCode.Instance.TakeTraversingCameraSyncLedsImage(GD.Memory.TraversingCameraMasterStripeSyncLedsOnImage,
                                                                       oneStripeSource,
                                                                       GD.Settings.CameraStripeHeight_lines,
                                                                       GD.Settings.StripeWidthPerCamera);
          if (GD.Settings.GenerateDebugImages)
          {
            nqUtilities.SaveBuffer(GD.Memory.TraversingCameraMasterStripeSyncLedsOnImage, nqDirectory.pathDebug, nqFile.TraversingCameraSyncLedsOnImageFileName);
          }
          TakeSyncLedsOnImage = false;
          // Completion is raised only after both images have been captured, and the start time is
          // cleared so that a later calibration starts fresh.
          GD.SystemProvider.TraversingCamera.RaiseSyncLedsCalibrationCompleteEvent();
          takeTraversingCameraSyncLedsImageStartTime = null;
        }
      }

      // Calculate current TraversingCameraSyncLedsState if needed
      syncLedsState = 0;
      // Reset on every stripe, so the recorder gets 0 and no error whenever reading is disabled.
      syncLedsStateError = false;
      // Decodes the LED code from the master stripe at the configured LED position and brightness
      // threshold, taking the current mirror settings into account.
      if (GD.TCProduction.ReadSyncLedsState)
      {
        syncLedsState = nqTraversingCameraCode.Instance.ReadTraversingCameraSyncLedsState(
                  GD.Settings.StripeWidthPerCamera,
                  GD.Settings.MirrorLeftRight,
                  GD.Settings.MirrorUpDown,
                  oneStripeSource,
                  GD.SystemSettings.TraversingCameraConfiguration.SyncLeds.LedX,
                  GD.SystemSettings.TraversingCameraConfiguration.SyncLeds.LedY,
                  GD.SystemSettings.TraversingCameraConfiguration.SyncLeds.BrightnessThreshold,
                  GD.Settings.CameraStripeHeight_lines);
        GD.TCProduction.CameraSyncLedsState = syncLedsState;

        // The upper limit is the encoder stripe height in pulses divided by 8, plus 1. For
        // example, 800 pulses give 101.
        int maxPossibleSyncLedsState = GD.Settings.StripeCamera_EncoderStripeHeightWithOffset_pulses;

        // Workaround for error of wrong syncLedsState detected when using DR stripes looking at forward direction
        // Putting the camera a bit closer diminuish the error
        maxPossibleSyncLedsState >>= 3;
        maxPossibleSyncLedsState++;

        // Negative codes and codes above the limit are flagged as errors and are not turned into a
        // trigger position. A message is logged only for negative codes or codes more than one
        // above the limit, so with limit 101 the code 102 is flagged silently and 103 is logged.
        if (syncLedsState > maxPossibleSyncLedsState || syncLedsState < 0)
        {
          string errorMessage = null;

          syncLedsStateError = true;

          if (syncLedsState < 0)
          {
            errorMessage = string.Format("LED code = {0}. Something is wrong", syncLedsState);
          }
          else if (syncLedsState > maxPossibleSyncLedsState + 1)
          {
            // The detected length uses the same minus-one convention as the encoding, so code 103
            // at 1 mm per step means 102 mm.
            double detectedLengthInMm = (syncLedsState - 1) * GD.SystemSettings.TraversingCameraSyncLedsResolution_mm;
            double maxPossibleLengthInMm = GD.Settings.StripeCamera_EncoderStripeHeightWithOffset_mm_per_stripe;
            errorMessage = string.Format("LED code is wrong! Detected value is {0} [{1} mm], max possible value is {2} [{3} mm]!", syncLedsState, detectedLengthInMm, maxPossibleSyncLedsState, maxPossibleLengthInMm);
          }

          if (errorMessage != null)
          {
            log.Error(errorMessage);
          }
        }
        else
        {
          log.Trace("uEyeThread.ReadTraversingCameraSyncLedsState: syncLedsState = {0}.", syncLedsState);
        }

        // Write the trigger position into the syncLedsState queue
        if (syncLedsState != 0 && !syncLedsStateError)
        {
          // Turns a valid code back into a line distance from the stripe top. Code 6 at 1 mm per
          // step, 0.1 mm per line and factor 1 gives 5 mm, or 50 lines, which is the inverse of
          // the simulated-LED encoding.
          long accumulatedLines = GD.Statistic.AccumulatedLines0;
          double distanceToTopLineInMm = (syncLedsState - 1) * GD.SystemSettings.TraversingCameraSyncLedsResolution_mm;
          double distanceToTopLine_px = (distanceToTopLineInMm / GD.Settings.CameraResolution_mm) * GD.Settings.StripeCamera_StaticStripeCorrectionFactor;
          int distanceToTopLine_px_int = (int)Math.Round((double)distanceToTopLine_px);
          // The absolute trigger line is the accumulated master lines plus the unrounded distance,
          // rounded once; the ring position below uses the distance rounded on its own.
          long triggerIndex = (long)Math.Round((double)(accumulatedLines + distanceToTopLine_px));

          // Calculate trigger-position based on master cam only. Could be more natural to use aTopLines[GD.Settings.TRIGGER1_MASTER]
          int topLine = (int)stripedBitmapRingBufferSnapshot.ApplyOffset(topLines[0], (long)distanceToTopLine_px_int);

          // Queues the trigger's absolute line together with its position in the snapshot ring,
          // computed from the master camera's top line.
          GD.TCProduction.TriggerAbsolutePositions_lines.Enqueue(new AbsLine_TopLine() { AbsLine = triggerIndex, TopLine = topLine });
        }
      }
    }

    /// <summary>
    /// Store the camera stripes into the upper part of the image buffers
    ///                 aWidth
    ///          +------------------+
    /// aHeight  |    aBuffer       |
    ///          +------------------+
    ///   ystart | Stripes          |
    ///          +------------------+
    /// </summary>
    /// <param name="aBuffer">The buffer where the stripe shall be stored to</param>
    private void StoreStripes(Native.ExclusiveNativeSnapshootBuffer aBuffer, long[] aTopLines, IntPtr[] aInputDatas)
    {
      // Copy time is measured in Stopwatch ticks and added to the statistics after the copy.
      long start = Stopwatch.GetTimestamp();

      // Turbo mode is queried from the stripe camera control only when VISION is set; otherwise it
      // is false.
      bool turboEnabled = VISION ? StripeCameraControl.Instance.TurboModeEnabled : false;

      // Plain copy when white balance and de-skew are both off; copy with white balance when only
      // white balance is on.
      if (false == GD.Settings.bWhiteBalance && false == GD.Settings.bDeSkew)
        nqImaging.CopyStripes(aBuffer, aTopLines, aInputDatas, turboEnabled);
      else if (true == GD.Settings.bWhiteBalance && false == GD.Settings.bDeSkew)
        nqImaging.CopyStripesWithWhiteBalance(aBuffer, aTopLines, aInputDatas, turboEnabled);
      else
        throw new Exception("This conditional code is blocked during development stage!");

      long end = Stopwatch.GetTimestamp();

      GD.Statistic.RegisterStoreStripeTime(end - start);
    }

    /// <summary>
    /// Steps:
    ///  1. Process all defects from the defect queue first; removes all defects whose start position is 
    ///     before the current trigger position.
    /// </summary>
    private bool ProcessDefectsQueue(out bool isSetSignal)
    {
      // Evaluates the defect queue at the current master line with the configured signal duration;
      // the last two arguments are fixed here, unlike the final-stop queue.
      return GD.Production.qDefects.Process(out isSetSignal,
                                             GD.Statistic.AccumulatedLines0,
                                             GD.Settings.DefectSignalDuration_stripes,
                                             -1L,
                                             0L);
    }

    private bool ProcessFinalStopQueue(out bool isSetSignal)
    {
      // In simulation the final-stop and machine-stop delays are fixed values; otherwise the
      // dynamic stop distances are used. Note that the machine-stop delay is passed before the
      // final-stop delay.
      long static_finalStopDelay_lines = CommandLineParser.UseSimArg.UseSimulation ? 0L : GD.DynFinalStopDistance_Lines;
      long static_machineStopDelay_lines = CommandLineParser.UseSimArg.UseSimulation ? -1L : GD.DynStopDistance_Lines;
      // Its out value reaches the caller as doMachineStopAtFinalStop.
      return GD.Production.qFinalStop.Process(out isSetSignal,
                                               GD.Statistic.AccumulatedLines0,
                                               GD.Settings.DefectSignalDuration_stripes,
                                               static_machineStopDelay_lines,
                                               static_finalStopDelay_lines);
    }

    /// <summary>
    /// This method starts the calibration of the Traversing Camera. It is triggered via the debug window
    /// </summary>
    public override void StartLedSynchronistaionCalibration()
    {
      // Only starts the off phase; ProcessSingleStripeOnEagleView moves calibration forward on
      // later stripes, and only while it runs, which is when a traversing camera is expected or
      // its GUI simulation is on.
      TakeSyncLedsOffImage = true;
    }
    #endregion
  }
}
