/*
 * Supplies shared plumbing for the settings window: two static routines that fill combo boxes and
 * pick a selection, an enable-and-reload step for the ALT1 web-viewing checkboxes, a lookup of the
 * distance-monitoring skip value in its combo, and a calibration-mode flag that notifies on
 * change. On Load the window fills the color combo, reloads all data, then hooks its own flag
 * event and a set of settings, camera and service events; ExternalUnsubscriptions detaches those
 * handlers. Two camera handlers ignore their arguments and only refresh the traversing-camera
 * debug tab.
 */
using TubeContracts;
using TubeControls;

using JalbeNix.ServiceRegistry;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using ComboBox = TubeControls.nqComboBox;

namespace TubeForms
{
  public partial class nqSettingsWindow
  {
    /// <summary>
    /// Fills a combo from a string list and selects by position, all between BeginSetup and
    /// EndSetup.
    /// </summary>
    private static void FillComboBox(ComboBox comboBox,
                                    bool doRefreshEntries,
                                    List<string> list,
                                    EventHandler selectedIndexChangedHandler,
                                    int selectedIndex)
    {
      comboBox.BeginSetup();

      // Entries are rebuilt when asked, or when the current items are too few to hold
      // selectedIndex. Example: 2 items, selectedIndex 5 and a 3-entry list gives 2 <= 5, so the
      // combo is refilled with the 3 entries.
      if (doRefreshEntries || comboBox.Items.Count <= selectedIndex)
      {
        comboBox.Items.Clear();
        comboBox.Items.AddRange(list.ToArray());
      }

      // In the example above 3 > 5 fails, so the fallback below runs. A selectedIndex of -1 skips
      // the refill unless forced and always passes this check, so -1 reaches
      // SetIndexProgrammatically.
      if (comboBox.Items.Count > selectedIndex)
      {
        VisualHelper.SetIndexProgrammatically(comboBox, selectedIndexChangedHandler, selectedIndex);
      }
      else
      {
        if (comboBox.Items.Count > 0)
        {
          //Using Dispatcher might have timing issues on different PCs
          //Default when comboBox.Items.Count <= selectedIndex        
          System.Windows.Threading.Dispatcher.CurrentDispatcher.InvokeAsync(() => comboBox.SelectedIndex = 0);
        }
      }

      comboBox.EndSetup();
    }

    /// <summary>
    /// Key-based overload: entries are rebuilt only when doRefreshEntries is true, with localized
    /// texts, and the key selection is attempted on every call, even when no entries were added.
    /// </summary>
    private static void FillComboBox(ComboBox comboBox,
                                    bool doRefreshEntries,
                                    Dictionary<String, String> entries,
                                    EventHandler selectedIndexChangedHandler,
                                    String selectedKey)
    {
      comboBox.BeginSetup();

      if (doRefreshEntries)
      {
        comboBox.Items.Clear();
        comboBox.Items_AddLocalizedRange(entries);
      }

      VisualHelper.SetSelectedKeyProgrammatically(comboBox, selectedIndexChangedHandler, selectedKey);
      comboBox.EndSetup();
    }

    /// <summary>
    /// The chained assignment enables or disables all eight ALT1 checkboxes together.
    /// </summary>
    private void SetEnabledAlt1(bool enabled)
    {
      nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalXOrientations_alt1.Enabled =
        nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalYOrientations_alt1.Enabled =
        nqCheckBox_TraversingCameraUpDownMirror_alt1.Enabled =
        nqCheckBox_TraversingCameraLeftRightMirror_alt1.Enabled =
        nqCheckBox_RotateLiveImage_alt1.Enabled =
        nqCheckBox_InvertEncoderDirection_alt1.Enabled =
        nqCheckBox_EnableUpDownMirror_alt1.Enabled =
        nqCheckBox_EnableLeftRightMirror_alt1.Enabled = enabled;

      // Values are reloaded only on enabling; disabled boxes keep whatever state they last showed.
      if (enabled)
      {
        // The eight flags come from the settings stored under the "ALT1" key, and each is paired
        // with its own _alt1 handler.
        var webViewingSettings = WebViewingSettings.GetSettings("ALT1");

        VisualHelper.SetCheckProgrammatically(nqCheckBox_EnableLeftRightMirror_alt1,
                                              nqCheckBox_EnableLeftRightMirror_CheckedChanged_alt1,
                                              webViewingSettings.MirrorLeftRight);

        VisualHelper.SetCheckProgrammatically(nqCheckBox_EnableUpDownMirror_alt1,
                                              nqCheckBox_EnableUpDownMirror_CheckedChanged_alt1,
                                              webViewingSettings.MirrorUpDown);

        VisualHelper.SetCheckProgrammatically(nqCheckBox_InvertEncoderDirection_alt1,
                                              nqCheckBox_InvertEncoderDirection_CheckedChanged_alt1,
                                              webViewingSettings.InvertEncoderDirection);

        VisualHelper.SetCheckProgrammatically(nqCheckBox_RotateLiveImage_alt1,
                                              nqCheckBox_RotateLiveImage_CheckedChanged_alt1,
                                              webViewingSettings.RotateLiveImage);

        VisualHelper.SetCheckProgrammatically(nqCheckBox_TraversingCameraLeftRightMirror_alt1,
                                              nqCheckBox_TraversingCameraLeftRightMirror_CheckedChanged_alt1,
                                              webViewingSettings.TraversingCameraMirrorLeftRight);

        VisualHelper.SetCheckProgrammatically(nqCheckBox_TraversingCameraUpDownMirror_alt1,
                                              nqCheckBox_TraversingCameraUpDownMirror_CheckedChanged_alt1,
                                              webViewingSettings.TraversingCameraMirrorUpDown);

        VisualHelper.SetCheckProgrammatically(nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalXOrientations_alt1,
                                              nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalXOrientations_CheckedChanged_alt1,
                                              webViewingSettings.TraversingCameraOppositeXOrientations);

        VisualHelper.SetCheckProgrammatically(nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalYOrientations_alt1,
                                              nqCheckBox_TraversingCameraAndStripeCamerasHaveOppositeMechanicalYOrientations_CheckedChanged_alt1,
                                              webViewingSettings.TraversingCameraOppositeYOrientations);
      }
    }

    /// <summary>
    /// Linear search that compares each item's text with the text of the configured
    /// SkipMeasurements value and returns the first matching position.
    /// </summary>
    private int GetSkipMeasurmentIndexFromCurrentSetting()
    {
      for (int ii = 0; ii < nqComboBoxDistanceMonitoringSkipMeasurements.Items.Count; ++ii)
      {
        if (nqComboBoxDistanceMonitoringSkipMeasurements.Items[ii].ToString() == DistanceMonitoringConfiguration.SkipMeasurements.ToString())
        {
          return ii;
        }
      }
      // No match, or an empty combo, gives -1.
      return -1;
    }


    /// <summary>
    /// The event fires only on a real change; assigning the current value again raises nothing, and
    /// with no subscribers the null check skips the call.
    /// </summary>
    bool TraversingCameraSyncLedsCalibrationMode
    {
      get { return traversingCameraSyncLEDsCalibrationMode; }
      set
      {
        if (traversingCameraSyncLEDsCalibrationMode != value)
        {
          traversingCameraSyncLEDsCalibrationMode = value;

          if (TraversingCameraSyncLEDsCalibrationModeChanged != null)
          {
            TraversingCameraSyncLEDsCalibrationModeChanged();
          }
        }
      }
    }

    private event Action TraversingCameraSyncLEDsCalibrationModeChanged;

    private void SettingsWindow_Load(object sender, EventArgs e)
    {
      Brilato.Core.ColorList.Colors.ForEach(x =>
      {
        this.nqComboBoxDistanceMonitoringProcessingAreaColor.Items.Add(x.Name);
      });

      nqComboBox_RecorderMode.SelectedIndex = 0;

      // The calibration-mode handler is attached after ReloadData, so mode changes made while
      // reloading do not reach UpdateTraversingCameraSyncLedsCalibrationMode.
      ReloadData(true, true);
      TraversingCameraSyncLEDsCalibrationModeChanged += UpdateTraversingCameraSyncLedsCalibrationMode;
      ExternalSubscriptions();
    }

    /// <summary>
    /// Every handler added here with += has a matching -= in ExternalUnsubscriptions; add new
    /// subscriptions to both, because while attached, objects such as SystemProvider.Instance hold
    /// a reference to this window through the delegate.
    /// </summary>
    private void ExternalSubscriptions()
    {
      EagleViewSyncLedsSettings.SearchStart_mm_Changed += UpdateTraversingCameraSyncLedsSearchStart_mm;
      EagleViewSyncLedsSettings.SearchWidth_mm_Changed += UpdateTraversingCameraSyncLedsSearchWidth_mm;
      EagleViewSyncLedsSettings.LedsLocationsChanged += UpdateTraversingCameraSyncLedsLocations;
      EagleViewSyncLedsSettings.BrightnessThresholdChanged += UpdateSyncLedsBrightnessThresholds;

      Brilato.Core.SystemProvider.Instance.TraversingCamera.SyncLedsStateChanged += SystemProvider_TraversingCamera_SyncLedsStateChanged;
      Brilato.Core.SystemProvider.Instance.TraversingCamera.NewLedCode += SystemProvider_TraversingCamera_NewLedCode;
      Brilato.Core.SystemProvider.Instance.TraversingCamera.ImageStabilizationRegistrationYChanged += SystemProvider_TraversingCamera_ImageStabilizationRegistrationYChanged;
      Brilato.Core.SystemProvider.Instance.TraversingCamera.ImageStabilizationRegistrationQualityChanged += SystemProvider_TraversingCamera_ImageStabilizationRegistrationQualityChanged;
      Brilato.Core.SystemProvider.Instance.ToggleTCDebugPage += SystemProvider_ToggleTCDebugPage;

      Brilato.Core.SystemProvider.Instance.ToggleWorkflowDebugPage += SystemProvider_ToggleWorkflowDebugPage;
      Brilato.Core.SystemProvider.Instance.ToggleDMDebugPage += SystemProvider_ToggleDMDebugPage;
      Brilato.Core.SystemProvider.Instance.ToggleFilmRecorderPage += SystemProvider_ToggleFilmRecorderPage;

      Brilato.Core.SystemProvider.Instance.TraversingCamera.NotifyUpdateDistanceBetweenImages += TraversingCamera_NotifyUpdateDistanceBetweenImages;
      Brilato.Core.SystemProvider.Instance.TraversingCamera.NotifyUpdateTriggerOffset += TraversingCamera_NotifyUpdateTriggerOffset;
      Brilato.Core.SystemProvider.Instance.TraversingCamera.NotifyUpdateSpecialModes += TraversingCamera_SendSpecialModes;

      m_HRDefectSettings.AssignHandler();
      EnhancedZoneInspectionService.AdvancedDefectInspectionSettingsAccepted += OnAdvancedDefectInspectionSettingsAccepted;
    }

    /// <summary>
    /// Copies the key currently selected in the HR inspection combo into m_HRDefectSettings once
    /// advanced settings are accepted.
    /// </summary>
    private void OnAdvancedDefectInspectionSettingsAccepted()
    {
      m_HRDefectSettings.SelectedSettingsKey = nqComboBox_HRInspectionDefect.SelectedKey;
    }

    private void ExternalUnsubscriptions()
    {
      EagleViewSyncLedsSettings.SearchStart_mm_Changed -= UpdateTraversingCameraSyncLedsSearchStart_mm;
      EagleViewSyncLedsSettings.SearchWidth_mm_Changed -= UpdateTraversingCameraSyncLedsSearchWidth_mm;
      EagleViewSyncLedsSettings.LedsLocationsChanged -= UpdateTraversingCameraSyncLedsLocations;
      EagleViewSyncLedsSettings.BrightnessThresholdChanged -= UpdateSyncLedsBrightnessThresholds;

      Brilato.Core.SystemProvider.Instance.TraversingCamera.SyncLedsStateChanged -= SystemProvider_TraversingCamera_SyncLedsStateChanged;
      Brilato.Core.SystemProvider.Instance.TraversingCamera.NewLedCode -= SystemProvider_TraversingCamera_NewLedCode;
      Brilato.Core.SystemProvider.Instance.TraversingCamera.ImageStabilizationRegistrationYChanged -= SystemProvider_TraversingCamera_ImageStabilizationRegistrationYChanged;
      Brilato.Core.SystemProvider.Instance.TraversingCamera.ImageStabilizationRegistrationQualityChanged -= SystemProvider_TraversingCamera_ImageStabilizationRegistrationQualityChanged;
      Brilato.Core.SystemProvider.Instance.ToggleTCDebugPage -= SystemProvider_ToggleTCDebugPage;

      Brilato.Core.SystemProvider.Instance.ToggleWorkflowDebugPage -= SystemProvider_ToggleWorkflowDebugPage;
      Brilato.Core.SystemProvider.Instance.ToggleDMDebugPage -= SystemProvider_ToggleDMDebugPage;
      Brilato.Core.SystemProvider.Instance.ToggleFilmRecorderPage -= SystemProvider_ToggleFilmRecorderPage;

      Brilato.Core.SystemProvider.Instance.TraversingCamera.NotifyUpdateDistanceBetweenImages -= TraversingCamera_NotifyUpdateDistanceBetweenImages;
      Brilato.Core.SystemProvider.Instance.TraversingCamera.NotifyUpdateTriggerOffset -= TraversingCamera_NotifyUpdateTriggerOffset;
      Brilato.Core.SystemProvider.Instance.TraversingCamera.NotifyUpdateSpecialModes -= TraversingCamera_SendSpecialModes;

      EnhancedZoneInspectionService.AdvancedDefectInspectionSettingsAccepted -= OnAdvancedDefectInspectionSettingsAccepted;

      // This removal has no matching += in ExternalSubscriptions; it detaches the production-data
      // handler alongside the others.
      Brilato.Core.tsProductionData.Instance.NewMasterCameraStripeOnEagleViewEvent -= Production_NewMasterCameraStripeEvent;
    }


    /// <summary>
    /// Both camera notifications below discard their arguments and just refresh the debug tab.
    /// </summary>
    private void TraversingCamera_SendSpecialModes(bool fullResolution, ushort currentDistanceBetweenImages_EncoderPulses)
    {
      this.ActualizeTabTCDebug();
    }

    private void TraversingCamera_NotifyUpdateTriggerOffset(bool fullResolution, int encoderPulses)
    {
      this.ActualizeTabTCDebug();
    }
  }
}
