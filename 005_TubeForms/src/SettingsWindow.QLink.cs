/*
 * Keeps the QLink part of the settings window in step with three settings objects: slitter
 * net-counter, press net-counter and rewinder settings. Each setup method pushes stored values
 * into group boxes, checkboxes, the mode combo and numeric boxes, and each control's change
 * handler writes its new value straight back into the matching settings property. Slitter and
 * press setup share the same license check but need opposite values of SingleLaneProcessing, so
 * one refresh of both turns on at most one counter layout. With a true first-run flag the setup
 * methods also hide their groups and, for the slitter, fill the mode list; with false they only
 * refresh.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using TubeContracts;
using TubeContracts.Configuration.QLink;
using TubeControls;

using Brilato.Licensing;
using JalbeNix.ServiceRegistry;


using static TubeContracts.Configuration.IRollManagementSettings;

namespace TubeForms
{
  public partial class nqSettingsWindow
  {
    #region NetCounter

    /// <summary>
    /// Shows and fills the slitter counter groups from QLinkSlitterNetCounterSettings, but only
    /// when the license check passes and single-lane processing is on; otherwise the method changes
    /// nothing after the first-run block.
    /// </summary>
    private void NetCounterSlitterSetup(bool initialRun)
    {
      if (initialRun)
      {
        // The entries are the enum names, in the order Absolute then Relative; the later selection
        // looks them up by CountMode.ToString(), so any text other than the exact enum name would
        // not be found.
        List<String> netCounterRunningModes = new List<String>();
        netCounterRunningModes.Add(NetCounterMode.Absolute.ToString());
        netCounterRunningModes.Add(NetCounterMode.Relative.ToString());

        VisualHelper.SetDataSourceProgrammatically(
          cbxNetCounterMode,
          cbxNetCounterMode_SelectedIndexChanged,
          netCounterRunningModes);

        // Groups are hidden only on the first run; later calls only ever set Visible to true, so a
        // group that was shown stays shown even if the license or single-lane condition no longer
        // holds.
        gbxNetCounterAbsolute.Visible = false;
        gbxNetCounterRelative.Visible = false;
        gbxSlitterOrderCounter.Visible = false;
        gbxSlitterRollCounter.Visible = false;
        gbxSlitterLaneCounters.Visible = false;
      }

      // Single-lane processing selects this slitter layout; NetCounterPressSetup requires the same
      // flag to be false.
      if (s_licenseService.IsQLinkPressOrArchiver()
        && m_RollManagementSettings.SingleLaneProcessing)
      {
        gbxSlitterOrderCounter.Visible = true;
        gbxSlitterRollCounter.Visible = true;
        gbxSlitterLaneCounters.Visible = true;

        // The local reference is taken once so every checkbox below reads from the same settings
        // object.
        ISlitterNetCounterSettings settings = QLinkSlitterNetCounterSettings;

        // Only the group that matches the stored mode is turned on here; the other one is not
        // hidden again in this branch.
        if (settings.CountMode == NetCounterMode.Absolute)
        {
          gbxNetCounterAbsolute.Visible = true;
        }
        else
        {
          gbxNetCounterRelative.Visible = true;
        }

        // Each call pairs a checkbox with its own CheckedChanged handler and the stored flag; when
        // adding a counter column, keep the control, handler and property in the same row.
        VisualHelper.SetCheckProgrammatically(
          cbxSlitterNetCounterOrderLabels,
          cbxSlitterNetCounterOrderLabels_CheckedChanged,
          settings.ShowOrderLabels);
        VisualHelper.SetCheckProgrammatically(
          cbxSlitterNetCounterOrderLengthTotal,
          cbxSlitterNetCounterOrderLengthTotal_CheckedChanged,
          settings.ShowOrderLengthTotal);
        VisualHelper.SetCheckProgrammatically(
          cbxSlitterNetCounterOrderLengthNet,
          cbxSlitterNetCounterOrderLengthNet_CheckedChanged,
          settings.ShowOrderLengthNet);
        VisualHelper.SetCheckProgrammatically(
          cbxSlitterNetCounterOrderDefectRate,
          cbxSlitterNetCounterOrderDefectRate_CheckedChanged,
          settings.ShowOrderDefectRate);
        VisualHelper.SetCheckProgrammatically(
          cbxSlitterNetCounterOrderRepeats,
          cbxSlitterNetCounterOrderRepeats_CheckedChanged,
          settings.ShowOrderRepeats);
        VisualHelper.SetCheckProgrammatically(
          cbxSlitterNetCounterRollLabels,
          cbxSlitterNetCounterRollLabels_CheckedChanged,
          settings.ShowRollLabels);
        VisualHelper.SetCheckProgrammatically(
          cbxSlitterNetCounterRollLengthTotal,
          cbxSlitterNetCounterRollLengthTotal_CheckedChanged,
          settings.ShowRollLengthTotal);
        VisualHelper.SetCheckProgrammatically(
          cbxSlitterNetCounterRollRepeats,
          cbxSlitterNetCounterRollRepeats_CheckedChanged,
          settings.ShowRollRepeats);
        VisualHelper.SetCheckProgrammatically(
          cbxSlitterNetCounterRollDefectRate,
          cbxSlitterNetCounterRollDefectRate_CheckedChanged,
          settings.ShowRollDefectRate);
        VisualHelper.SetCheckProgrammatically(
          cbxSlitterNetCounterRollDefects,
          cbxSlitterNetCounterRollDefects_CheckedChanged,
          settings.ShowRollDefects);
        VisualHelper.SetCheckProgrammatically(
          cbxSlitterNetCounterRollLengthNet,
          cbxSlitterNetCounterRollLengthNet_CheckedChanged,
          settings.ShowRollLengthNet);
        VisualHelper.SetCheckProgrammatically(
          cbxSlitterNetCounterLanesLengthTotal,
          cbxSlitterNetCounterLanesLengthTotal_CheckedChanged,
          settings.ShowLanesLengthTotal);
        VisualHelper.SetCheckProgrammatically(
          cbxSlitterNetCounterLanesLengthNet,
          cbxSlitterNetCounterLanesLengthNet_CheckedChanged,
          settings.ShowLanesLengthNet);
        VisualHelper.SetCheckProgrammatically(
          cbxSlitterNetCounterLanesDefectRate,
          cbxSlitterNetCounterLanesDefectRate_CheckedChanged,
          settings.ShowLanesDefectRate);
        VisualHelper.SetCheckProgrammatically(
          cbxSlitterNetCounterLanesDefects,
          cbxSlitterNetCounterLanesDefects_CheckedChanged,
          settings.ShowLanesDefects);
        VisualHelper.SetCheckProgrammatically(
          cbxSlitterNetCounterLanesLabels,
          cbxSlitterNetCounterLanesLabels_CheckedChanged,
          settings.ShowLanesLabels);

        // The mode list is filled only on the first run, so on an empty combo no key selection is
        // attempted.
        if (cbxNetCounterMode.Items.Count > 0)
        {
          VisualHelper.SetSelectedKeyProgrammatically(
            cbxNetCounterMode,
            cbxNetCounterMode_SelectedIndexChanged,
            settings.CountMode.ToString());
        }
        // All four limits are cast to int for display, so a stored value with a fraction is shown
        // without it; both the absolute and the relative pairs are written whichever mode is
        // active.
        tbGoodLimitAbsolute.SetText((int)settings.GoodLimitAbsolute);
        tbWasteLimitAbsolute.SetText((int)settings.WasteLimitAbsolute);
        tbGoodLimitRelative.SetText((int)settings.GoodLimitRelative);
        tbWasteLimitRelative.SetText((int)settings.WasteLimitRelative);
      }
    }

    /// <summary>
    /// Each slitter handler writes the checkbox state straight into one settings property, with no
    /// validation and no dependency on the other boxes.
    /// </summary>
    private void cbxSlitterNetCounterOrderLabels_CheckedChanged(object sender, EventArgs e)
    {
      QLinkSlitterNetCounterSettings.ShowOrderLabels = cbxSlitterNetCounterOrderLabels.Checked;
    }

    private void cbxSlitterNetCounterOrderLengthTotal_CheckedChanged(object sender, EventArgs e)
    {
      QLinkSlitterNetCounterSettings.ShowOrderLengthTotal = cbxSlitterNetCounterOrderLengthTotal.Checked;
    }

    private void cbxSlitterNetCounterOrderLengthNet_CheckedChanged(object sender, EventArgs e)
    {
      QLinkSlitterNetCounterSettings.ShowOrderLengthNet = cbxSlitterNetCounterOrderLengthNet.Checked;
    }

    private void cbxSlitterNetCounterOrderDefectRate_CheckedChanged(object sender, EventArgs e)
    {
      QLinkSlitterNetCounterSettings.ShowOrderDefectRate = cbxSlitterNetCounterOrderDefectRate.Checked;
    }

    private void cbxSlitterNetCounterOrderRepeats_CheckedChanged(object sender, EventArgs e)
    {
      QLinkSlitterNetCounterSettings.ShowOrderRepeats = cbxSlitterNetCounterOrderRepeats.Checked;
    }

    private void cbxSlitterNetCounterRollLabels_CheckedChanged(object sender, EventArgs e)
    {
      QLinkSlitterNetCounterSettings.ShowRollLabels = cbxSlitterNetCounterRollLabels.Checked;
    }

    private void cbxSlitterNetCounterRollLengthTotal_CheckedChanged(object sender, EventArgs e)
    {
      QLinkSlitterNetCounterSettings.ShowRollLengthTotal = cbxSlitterNetCounterRollLengthTotal.Checked;
    }

    private void cbxSlitterNetCounterRollRepeats_CheckedChanged(object sender, EventArgs e)
    {
      QLinkSlitterNetCounterSettings.ShowRollRepeats = cbxSlitterNetCounterRollRepeats.Checked;
    }

    private void cbxSlitterNetCounterRollDefectRate_CheckedChanged(object sender, EventArgs e)
    {
      QLinkSlitterNetCounterSettings.ShowRollDefectRate = cbxSlitterNetCounterRollDefectRate.Checked;
    }

    private void cbxSlitterNetCounterRollDefects_CheckedChanged(object sender, EventArgs e)
    {
      QLinkSlitterNetCounterSettings.ShowRollDefects = cbxSlitterNetCounterRollDefects.Checked;
    }

    private void cbxSlitterNetCounterRollLengthNet_CheckedChanged(object sender, EventArgs e)
    {
      QLinkSlitterNetCounterSettings.ShowRollLengthNet = cbxSlitterNetCounterRollLengthNet.Checked;
    }

    private void cbxSlitterNetCounterLanesLengthTotal_CheckedChanged(object sender, EventArgs e)
    {
      QLinkSlitterNetCounterSettings.ShowLanesLengthTotal = cbxSlitterNetCounterLanesLengthTotal.Checked;
    }

    private void cbxSlitterNetCounterLanesLengthNet_CheckedChanged(object sender, EventArgs e)
    {
      QLinkSlitterNetCounterSettings.ShowLanesLengthNet = cbxSlitterNetCounterLanesLengthNet.Checked;
    }

    private void cbxSlitterNetCounterLanesDefectRate_CheckedChanged(object sender, EventArgs e)
    {
      QLinkSlitterNetCounterSettings.ShowLanesDefectRate = cbxSlitterNetCounterLanesDefectRate.Checked;
    }

    private void cbxSlitterNetCounterLanesDefects_CheckedChanged(object sender, EventArgs e)
    {
      QLinkSlitterNetCounterSettings.ShowLanesDefects = cbxSlitterNetCounterLanesDefects.Checked;
    }

    private void cbxSlitterNetCounterLanesLabels_CheckedChanged(object sender, EventArgs e)
    {
      QLinkSlitterNetCounterSettings.ShowLanesLabels = cbxSlitterNetCounterLanesLabels.Checked;
    }

    #endregion NetCounter

    #region QLink NetCounter (Press)

    /// <summary>
    /// Press counterpart of the slitter setup: with the license passing and single-lane processing
    /// off it shows the press roll group and loads its six checkboxes from
    /// QLinkPressNetCounterSettings.
    /// </summary>
    private void NetCounterPressSetup(bool firstRun)
    {
      if (firstRun)
      {
        // As with the slitter groups, this is the only place the press group is hidden.
        gbxPressRollCounter.Visible = false;
      }

      // The negated flag makes this layout the complement of the slitter one under the same
      // license.
      if (s_licenseService.IsQLinkPressOrArchiver() && !m_RollManagementSettings.SingleLaneProcessing)
      {
        gbxPressRollCounter.Visible = true;

        // Unlike the slitter setup, the settings property is read anew for every checkbox instead
        // of through a local.
        VisualHelper.SetCheckProgrammatically(
          cbxPressNetCounterLabels,
          cbxPressNetCounterLabels_CheckedChanged,
          QLinkPressNetCounterSettings.ShowLabels);
        VisualHelper.SetCheckProgrammatically(
          cbxPressNetCounterLengthTotal,
          cbxPressNetCounterLengthTotal_CheckedChanged,
          QLinkPressNetCounterSettings.ShowLengthTotal);
        VisualHelper.SetCheckProgrammatically(
          cbxPressNetCounterLengthNet,
          cbxPressNetCounterLengthNet_CheckedChanged,
          QLinkPressNetCounterSettings.ShowLengthNet);
        VisualHelper.SetCheckProgrammatically(
          cbxPressNetCounterDefects,
          cbxPressNetCounterDefects_CheckedChanged,
          QLinkPressNetCounterSettings.ShowDefects);
        VisualHelper.SetCheckProgrammatically(
          cbxPressNetCounterDefectRate,
          cbxPressNetCounterDefectRate_CheckedChanged,
          QLinkPressNetCounterSettings.ShowDefectRate);
        VisualHelper.SetCheckProgrammatically(
          cbxPressNetCounterRepeats,
          cbxPressNetCounterRepeats_CheckedChanged,
          QLinkPressNetCounterSettings.ShowRepeats);
      }
    }

    /// <summary>
    /// Each press handler copies one checkbox state into the matching press settings property.
    /// </summary>
    private void cbxPressNetCounterLabels_CheckedChanged(object sender, EventArgs e)
    {
      QLinkPressNetCounterSettings.ShowLabels = cbxPressNetCounterLabels.Checked;
    }

    private void cbxPressNetCounterLengthTotal_CheckedChanged(object sender, EventArgs e)
    {
      QLinkPressNetCounterSettings.ShowLengthTotal = cbxPressNetCounterLengthTotal.Checked;
    }

    private void cbxPressNetCounterLengthNet_CheckedChanged(object sender, EventArgs e)
    {
      QLinkPressNetCounterSettings.ShowLengthNet = cbxPressNetCounterLengthNet.Checked;
    }

    private void cbxPressNetCounterDefects_CheckedChanged(object sender, EventArgs e)
    {
      QLinkPressNetCounterSettings.ShowDefects = cbxPressNetCounterDefects.Checked;
    }

    private void cbxPressNetCounterDefectRate_CheckedChanged(object sender, EventArgs e)
    {
      QLinkPressNetCounterSettings.ShowDefectRate = cbxPressNetCounterDefectRate.Checked;
    }

    private void cbxPressNetCounterRepeats_CheckedChanged(object sender, EventArgs e)
    {
      QLinkPressNetCounterSettings.ShowRepeats = cbxPressNetCounterRepeats.Checked;
    }

    #endregion QLink NetCounter (Press)

    #region QLink Rewinder

    /// <summary>
    /// Loads the rewinder controls from RewinderSettings: three numeric values go through SetText
    /// and five flags through VisualHelper, each paired with its CheckedChanged handler.
    /// </summary>
    private void SetupQLinkRewinderSettings()
    {
      nqNumericTextBox_WorkflowToWasteOffset.SetText(RewinderSettings.WorkflowToWasteOffset);
      nqNumericTextBox_RetrospectRatio.SetText(RewinderSettings.RetroSpectRatio);
      VisualHelper.SetCheckProgrammatically(
        nqCheckBox_LoadInverted, nqCheckBoxLoadInverted_CheckedChanged, RewinderSettings.LoadRollInverted);
      txtSynchronizationPosition.SetText(RewinderSettings.SynchronizationOffset);
      VisualHelper.SetCheckProgrammatically(
        nqCheckBoxStopForInspection, nqCheckBoxStopForInspection_CheckedChanged, RewinderSettings.StopForNotInspected);
      VisualHelper.SetCheckProgrammatically(
        nqCheckBox_ShowWasteMarker, nqCheckBox_ShowWasteMarker_CheckedChanged, RewinderSettings.ShowWastePosition);
      VisualHelper.SetCheckProgrammatically(
        cbxSteadyWasteSignal, cbxSteadyWasteSignal_CheckedChanged, RewinderSettings.SteadyWasteSignal);
      VisualHelper.SetCheckProgrammatically(
        cbxCreateAutoWasteSignals, cbxCreateAutoWasteSignals_CheckedChanged, RewinderSettings.CreateAutoWasteSignals);
    }

    /// <summary>
    /// Like the other rewinder checkbox handlers, stores the checked state directly.
    /// </summary>
    private void cbxSteadyWasteSignal_CheckedChanged(object sender, EventArgs e)
    {
      RewinderSettings.SteadyWasteSignal = cbxSteadyWasteSignal.Checked;
    }

    /// <summary>
    /// This handler stores into WorkflowToWasteOffset, the same property that
    /// SetupQLinkRewinderSettings shows in nqNumericTextBox_WorkflowToWasteOffset.
    /// </summary>
    private void nqNumericTextBox_CameraToWorkflowWaste_ValueChanged(object sender, object value, out object acceptedValue)
    {
      // The value is unboxed with (int), which throws InvalidCastException if the box delivers
      // anything other than a boxed int.
      RewinderSettings.WorkflowToWasteOffset = (int)value;
      // The accepted value is read back from the settings property rather than echoing the input,
      // so the box reports whatever RewinderSettings actually kept.
      acceptedValue = RewinderSettings.WorkflowToWasteOffset;
    }

    private void nqNumericTextBox_RetrospectRatio_ValueChanged(object sender, object value, out object acceptedValue)
    {
      // Same store-then-read-back pattern as the offset handler, for the retrospect ratio.
      RewinderSettings.RetroSpectRatio = (int)value;
      acceptedValue = RewinderSettings.RetroSpectRatio;
    }

    private void nqCheckBoxLoadInverted_CheckedChanged(object sender, EventArgs e)
    {
      RewinderSettings.LoadRollInverted = nqCheckBox_LoadInverted.Checked;
    }

    private void txtSynchronizationPosition_ValueChanged(object sender, object value, out object acceptedValue)
    {
      // Same pattern for the synchronization offset that txtSynchronizationPosition displays.
      RewinderSettings.SynchronizationOffset = (int)value;
      acceptedValue = RewinderSettings.SynchronizationOffset;
    }

    private void nqCheckBoxStopForInspection_CheckedChanged(object sender, EventArgs e)
    {
      RewinderSettings.StopForNotInspected = nqCheckBoxStopForInspection.Checked;
    }

    private void nqCheckBox_ShowWasteMarker_CheckedChanged(object sender, EventArgs e)
    {
      RewinderSettings.ShowWastePosition = nqCheckBox_ShowWasteMarker.Checked;
    }

    #endregion QLink Rewinder
  }
}
