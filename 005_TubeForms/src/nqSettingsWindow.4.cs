/*
 * Loads the window's settings objects into its controls for each tab: licenses, snapshot
 * recording, roll map and auto waste, inspection tolerances, Bayer filter, coarse registration,
 * braking curve chart, enhanced inspection, placement and IO, PDF report, and roll map auto save.
 * Most values are pushed through VisualHelper's Set…Programmatically helpers, which receive the
 * control, its own change handler and the value. The helpers read shared state such as
 * s_licenseService, MyVision.IsGrayScaleMode and the settings properties. Methods with a refresh
 * flag rebuild combo box items only when asked or when the combo is still empty. Two event
 * handlers at the end write user choices back: the recent operator order and the roll map
 * auto-save interval.
 */
#region Using directives

using AuxiliaryFunctions;
using TubeContracts;
using JalbeNix;
using Brilato.Core;
using Brilato.Core.InspectionConfig;
using TubeControls;
using JalbeNix.Controller;
using JalbeNix.DefectQueue.Settings;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TubeContracts.Configuration;
using TubeContracts.Enums;
using Brilato.Licensing;
using TubeUpdate;
using System.Drawing;
using TubeContracts.Configuration.Inspection;
using JalbeNix.Vision;
using TubeContracts.Enums.Extensions;
using JalbeNix.CameraLogic;
using System.Windows.Forms.DataVisualization.Charting;
using System.Management;
using JalbeNix.ServiceRegistry;
using JalbeNix.Signaling;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.ProgressBar;
using Apitron.PDF.Rasterizer;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeSystem.Objects;
using TubeWpfControls.RollMap;

#endregion Using directives

namespace TubeForms
{
    #region Klassendefinition

    /// <summary>
    /// Implements the settings window to adjust the most important settings for web settings,
    /// inspection algorithm and reporting.
    /// </summary>
    public partial class nqSettingsWindow : Form
    {
        /// <summary>
        /// Builds one list row per value of the Licenses enum, but only when the license service is
        /// valid; otherwise the list is left as it is. Each row shows the license description and a
        /// status text. Gray marks an invalid or unknown type, dark orange marks a ValidUntil
        /// license with 1 to 29 days left, and dark red marks one with 0 or fewer days. For
        /// example, 12 days gives the formatted days-left message in dark orange, while 45 days
        /// gives the same message in the default color.
        /// </summary>
        private void FillLicenses()
        {
            if (s_licenseService.IsValid)
            {
                List<ListViewItem> items = new List<ListViewItem>();
                // Every enum value is listed, so licenses the customer does not hold still appear
                // as not existing.
                foreach (var license in (Licenses[])Enum.GetValues(typeof(Licenses)))
                {
                    var days = s_licenseService.LicenseFeatureDaysAvailable(license);
                    String description = string.Empty;
                    Color foreColor = Color.White;

                    switch (s_licenseService.GetLicenseType(license))
                    {
                        case LicenseType.Invalid:
                        // Default shares the Invalid branch, so any license type not handled below
                        // is shown as not existing.
                        default:
                            description = MessageLincenseNotExists;
                            foreColor = Color.Gray;
                            break;

                        case LicenseType.NeverExpires:
                            description = MessageLincenseNeverExpires;
                            break;
                        case LicenseType.ValidUntil:
                            // The test is strictly greater than zero, so a license with 0 days
                            // left is reported as expired, not as having 0 days.
                            if (days > 0)
                            {
                                description = string.Format(MessageLincenseSoManyDaysLeft, days);
                                if (days < 30)
                                {
                                    foreColor = Color.DarkOrange;
                                }
                            }
                            else
                            {
                                description = MessageLincenseExpired;
                                foreColor = Color.DarkRed;
                            }
                            break;
                    }
                    ListViewItem item = new ListViewItem(license.GetDescription());
                    // White serves only as a marker meaning "keep the list view's default color";
                    // ForeColor is assigned only for the gray, orange and red cases.
                    if (foreColor != Color.White)
                        item.ForeColor = foreColor;
                    item.SubItems.Add(description);

                    items.Add(item);
                }
                // Rows are sorted by their display text before insertion, so the initial order is
                // alphabetical whatever order the enum values come in.
                items.Sort((a, b) => a.Text.CompareTo(b.Text));
                lvLicenses.Items.Clear();
                lvLicenses.Items.AddRange(items.ToArray());
                // UpdateLicenseSorting(1) is called only while no sorter is assigned, so a refill
                // leaves an already assigned sorter in place.
                if (lvLicenses.ListViewItemSorter == null)
                    UpdateLicenseSorting(1);
                labelLicenseID.Text = s_licenseService.LicenseID;
            }
        }
        /// <summary>
        /// Function fills the Clear Label section
        /// </summary>
        private void HandleClearLabelSettings()
        {
            // Both controls follow one flag in opposite directions: with clear label inspection
            // enabled, the label is shown and the splash length box is locked; with it disabled,
            // the label is hidden and the box is editable.
            labelClearLabelInspection.Visible = m_ClearLabelInspectionSettings.IsEnabled;
            nqNumericTextBox_HRDefectSplashLength.Enabled = !m_ClearLabelInspectionSettings.IsEnabled;
        }
        /// <summary>
        /// fill the recording (image destination, format und save on defect) part
        /// </summary>
        private void ReloadRecording(bool aRefreshComboEntries)
        {
            nqComboBox_SnapshotRecording_ImageFileFormat.BeginSetup();
            // Items are rebuilt only on request or when the combo is still empty, so repeated
            // reloads reuse the existing entries.
            if (aRefreshComboEntries || nqComboBox_SnapshotRecording_ImageFileFormat.Items.Count == 0)
            {
                nqComboBox_SnapshotRecording_ImageFileFormat.Items.Clear();
                nqComboBox_SnapshotRecording_ImageFileFormat.Items.AddRange(Brilato.Core.ImageFileFormat.GUINames());
            }
            // The stored format is normalized through CheckIfSupported and written back into the
            // settings. Simply loading this tab can therefore change the settings object.
            SnapshotRecordingSettings.SnapshotImageFileFormat = Brilato.Core.ImageFileFormat.CheckIfSupported(SnapshotRecordingSettings.SnapshotImageFileFormat);
            // An empty or whitespace format falls back to ImageFileFormat.Default. Otherwise the
            // string is converted to ImageFileFormat, and ToGuiString gives the key that the combo
            // items use.
            string selected = (string.IsNullOrWhiteSpace(SnapshotRecordingSettings.SnapshotImageFileFormat) ? Brilato.Core.ImageFileFormat.Default : (Brilato.Core.ImageFileFormat)SnapshotRecordingSettings.SnapshotImageFileFormat).ToGuiString();

            VisualHelper.SetSelectedKeyProgrammatically(nqComboBox_SnapshotRecording_ImageFileFormat, nqComboBox_SnapshotRecording_ImageFileFormat_SelectedIndexChanged, selected);
            nqComboBox_SnapshotRecording_ImageFileFormat.EndSetup();

            textBox_SnapshotRecording_Destination.Text = SnapshotRecordingSettings.SnapshotDestination;

            // The stored distance is divided by 1000 to give the value that the metric branch
            // labels as meters. The imperial branch converts that meter value to feet, so 2.5 m
            // shows as about 8.2 ft.
            double dist = SnapshotRecordingSettings.SnapshotMinimumDistance / 1000;
            if (UserIOSettings.Metric)
            {
                label_SnapshotRecording_Unit.Text = "meter";
                nqNumericTextBox_SnapshotRecording_Distance.SetText(dist);
            }
            else
            {
                label_SnapshotRecording_Unit.Text = "feet";
                double distFT = AuxiliaryFunctions.Convert.Length.From_m_To_ft(dist);
                nqNumericTextBox_SnapshotRecording_Distance.SetText(distFT);
            }
        }
        /// <summary>
        /// fill roll map tab on settings window
        /// </summary>
        private void FillRollMapTab(bool aRefreshComboEntries)
        {
            // Direction and lane arrangement use the same pattern as the image format: refill the
            // items when needed, fall back to the type's Default for an empty setting, then select
            // by GUI string.
            nqComboBox_RollMapDirection.BeginSetup();
            if (aRefreshComboEntries || nqComboBox_RollMapDirection.Items.Count == 0)
            {
                nqComboBox_RollMapDirection.Items.Clear();
                nqComboBox_RollMapDirection.Items.AddRange(RollDirection.GUINames());
            }
            string selectedDirection = (string.IsNullOrWhiteSpace(RollMapSettings.RollmapDirection) ? RollDirection.Default : (RollDirection)RollMapSettings.RollmapDirection).ToGuiString();
            VisualHelper.SetSelectedKeyProgrammatically(nqComboBox_RollMapDirection, nqComboBox_RollMapDirection_SelectedIndexChanged, selectedDirection);
            nqComboBox_RollMapDirection.EndSetup();

            nqComboBox_RollMapLaneArrangement.BeginSetup();
            if (aRefreshComboEntries || nqComboBox_RollMapLaneArrangement.Items.Count == 0)
            {
                nqComboBox_RollMapLaneArrangement.Items.Clear();
                nqComboBox_RollMapLaneArrangement.Items.AddRange(LaneArrangement.GUINames());
            }
            string selectedLaneArrangement = (string.IsNullOrWhiteSpace(RollMapSettings.LaneArrangement) ? LaneArrangement.Default : (LaneArrangement)RollMapSettings.LaneArrangement).ToGuiString();
            VisualHelper.SetSelectedKeyProgrammatically(nqComboBox_RollMapLaneArrangement, nqComboBox_RollMapLaneArrangement_SelectedIndexChanged, selectedLaneArrangement);
            nqComboBox_RollMapLaneArrangement.EndSetup();

            VisualHelper.SetCheckProgrammatically(nqCheckBox_RollMap_HideWebDisplacement, nqCheckBox_HideWebDisplacement_CheckedChanged, RollMapSettings.HideWebDisplacementIndicator);
            VisualHelper.SetCheckProgrammatically(nqCheckBox_IconizeOnInspectionOff, nqCheckBox_IconizeOnInspectionOff_CheckedChanged, RollMapSettings.IconizeOnInspectionOff);

            nqNumericTextBox_RollMap_MinimumVisualDefectSize.SetText(RollMapSettings.MinimumVisualDefectSize);
            nqNumericTextBox_RollMap_MinimumUpdateInterval.SetText(RollMapSettings.MinimumUpdateIntervalInMilliseconds);

            // Both absolute-size checkboxes show the inverse of
            // UseRelativeDefectSizeClassification and share one handler. The handler is then
            // invoked directly with null arguments so that its dependent UI state is applied on
            // every load, so it must tolerate a null sender.
            VisualHelper.SetCheckProgrammatically(cbxUseAbsoluteSize, cbxUseAbsoluteSize_CheckedChanged, !RollMapSettings.UseRelativeDefectSizeClassification);
            VisualHelper.SetCheckProgrammatically(nqCheckBox_UseAbsoluteSizeCoarse, cbxUseAbsoluteSize_CheckedChanged, !RollMapSettings.UseRelativeDefectSizeClassification);
            cbxUseAbsoluteSize_CheckedChanged(null, null);
            // The auto waste combo lists enum descriptions in enum value order.
            if (aRefreshComboEntries || cbAutoWaste.Items.Count == 0)
            {
                cbAutoWaste.Items.Clear();
                foreach (TubeContracts.Configuration.AutoWasteMode item in Enum.GetValues(typeof(AutoWasteMode)))
                {
                    cbAutoWaste.Items.Add(item.GetDescription());
                }
            }
            cbStoreSamples.Checked = AutoWasteSettings.StoreSamples;
            // SelectedIndex is taken from the enum value cast to int, so the selected entry
            // matches the mode only while AutoWasteMode values run 0, 1, 2… in declaration order.
            cbAutoWaste.SelectedIndex = (int)AutoWasteSettings.AutoWasteMode;

            nqNumericTextBox_Waste_ActivationCount.SetText(AutoWasteSettings.ActivationCount);
            nqNumericTextBox_Waste_SampleDistance.SetText(AutoWasteSettings.SampleDistance);
            // This chained assignment enables all three controls exactly when AutoWasteEnabled is
            // true, and disables them together otherwise.
            nqNumericTextBox_Waste_ActivationCount.Enabled = cbStoreSamples.Enabled = nqNumericTextBox_Waste_SampleDistance.Enabled = AutoWasteSettings.AutoWasteEnabled;
            txtAutowasteSkipCount.SetText(AutoWasteSettings.SkipInspectionCount);
            // The skip count applies only to the modes on a false-defect stop and after the last clean stop.
            txtAutowasteSkipCount.Enabled = AutoWasteSettings.AutoWasteMode == AutoWasteMode.EnabledOnStopFalseDefect || AutoWasteSettings.AutoWasteMode == AutoWasteMode.EnabledAfterLastCleanStop;
            VisualHelper.SetCheckProgrammatically(cbxMirrorLaneNumbers, cbxMirrorLaneNumbers_CheckedChanged, m_RollMapSettings.MirrorLaneNumbers);
            VisualHelper.SetCheckProgrammatically(cbxSingleLaneProcessing, cbxSingleLaneProcessing_CheckedChanged, RollManagementSettings.SingleLaneProcessing);
        }
        /// <summary>
        /// fill inspection settings regarding the thresholds and the symmetry (light vs. colour)
        /// </summary>
        private void HandleInspectionTolerances()
        {
            // Light tolerances come from m_HRLightSettings and color tolerances from
            // m_HRColorSettings. Each has a red, green and blue value.
            nqNumericTextBox_HRLightTolRed.SetText(m_HRLightSettings.LightToleranceRed);
            nqNumericTextBox_HRLightTolGreen.SetText(m_HRLightSettings.LightToleranceGreen);
            nqNumericTextBox_HRLightTolBlue.SetText(m_HRLightSettings.LightToleranceBlue);
            nqNumericTextBox_HRColorTolRed.SetText(m_HRColorSettings.ColorToleranceRed);
            nqNumericTextBox_HRColorTolGreen.SetText(m_HRColorSettings.ColorToleranceGreen);
            nqNumericTextBox_HRColorTolBlue.SetText(m_HRColorSettings.ColorToleranceBlue);

            // In grayscale mode only the red fields remain, relabelled "Gray Channel". The green
            // and blue labels and boxes are hidden, and the color tolerance box is drawn in gray
            // text.
            if (MyVision.IsGrayScaleMode)
            {
                lblHRRedTol.Text = "Gray Channel";
                lblHRGreenTol.Visible = false;
                lblHRBlueTol.Visible = false;
                lblHRRedCol.Text = "Gray Channel";
                lblHRGreenCol.Visible = false;
                lblHRBlueCol.Visible = false;

                nqNumericTextBox_HRLightTolGreen.Visible = false;
                nqNumericTextBox_HRLightTolBlue.Visible = false;
                nqNumericTextBox_HRColorTolGreen.Visible = false;
                nqNumericTextBox_HRColorTolBlue.Visible = false;

                nqNumericTextBox_HRColorTolRed.ForeColor = Color.Gray;
            }
        }
        /// <summary>
        /// fill specific settings for debayering, i.e. handle it or dafault it
        /// </summary>
        private void HandleBayerSettings(bool doRefresh)
        {
            // The Bayer controls are visible only in color mode, and the combo is filled only
            // then. doRefresh is passed on unchanged.
            bool bayerFilter = !MyVision.IsGrayScaleMode;
            label_BayerFilter.Visible = bayerFilter;
            nqComboBox_BayerFilter.Visible = bayerFilter;
            if (bayerFilter)
            {
                FillBayerComboBox(doRefresh);
            }
        }
        /// <summary>
        /// show the coarse registration limits and enable them depending on the registration settings
        /// </summary>
        private void UpdateCoarseRegistrationControls()
        {
            // Visibility and enabling come from two separate settings, so the group can be shown
            // while both limit boxes are disabled because coarse registration is off.
            groupBoxCoarseRegistrationLimits.Visible = UISettings.ShowCoarseRegistrationSettings;
            nqNumericTextBoxHistoYLimitTop.Enabled = RegistrationSettings.CoarseRegistrationEnabled;
            nqNumericTextBoxHistoYLimitBottom.Enabled = RegistrationSettings.CoarseRegistrationEnabled;
        }
        /// <summary>
        /// Rebuilds the braking curve chart from scratch. It clears the series, titles and
        /// annotations, then sets up the axes: distance on the primary Y axis in blue, time on the
        /// secondary Y axis in red, and speed on X. If the curve is not calibrated, the method
        /// returns after creating the two empty series, so the chart shows only axes. Any exception
        /// is logged as a warning, for example First() on an empty curve or settings that do not
        /// implement IBrakingCurveSettings. In that case the chart is left partly filled.
        /// </summary>
        private void FillBrakingChart()
        {
            try
            {
                chartBrakingCurve.Series.Clear();
                chartBrakingCurve.Titles.Clear();
                chartBrakingCurve.Annotations.Clear();
                chartBrakingCurve.ChartAreas[0].AxisY.Title = "Distance in Meters";
                chartBrakingCurve.ChartAreas[0].AxisY.TitleForeColor = Color.Blue;
                chartBrakingCurve.ChartAreas[0].AxisY.MajorGrid.Enabled = false;
                chartBrakingCurve.ChartAreas[0].AxisY.LabelStyle.ForeColor = Color.Blue;
                chartBrakingCurve.ChartAreas[0].AxisY2.Title = "Time in Seconds";
                chartBrakingCurve.ChartAreas[0].AxisY2.TitleForeColor = Color.Red;
                chartBrakingCurve.ChartAreas[0].AxisY2.MajorGrid.Enabled = false;
                chartBrakingCurve.ChartAreas[0].AxisY2.LabelStyle.ForeColor = Color.Red;
                chartBrakingCurve.ChartAreas[0].AxisX.Title = "Meters per Minutes";
                chartBrakingCurve.ChartAreas[0].AxisX.MajorGrid.Enabled = false;

                var seriesTimeDefault = chartBrakingCurve.Series.Add("Time");
                seriesTimeDefault.ChartType = SeriesChartType.Line;
                // With IsXValueIndexed set, points are placed by their index rather than by their
                // X value, so the point order determines where each speed appears on the axis.
                seriesTimeDefault.IsXValueIndexed = true;
                seriesTimeDefault.XAxisType = AxisType.Primary;
                seriesTimeDefault.YAxisType = AxisType.Secondary;
                seriesTimeDefault.Color = Color.Red;

                var distanceSeries = chartBrakingCurve.Series.Add("Distance");
                distanceSeries.ChartType = SeriesChartType.Line;
                distanceSeries.IsXValueIndexed = true;
                distanceSeries.XAxisType = AxisType.Primary;
                distanceSeries.YAxisType = AxisType.Primary;
                distanceSeries.Color = Color.Blue;

                var brakingCurveSettings = ServiceExtensions.Settings[SettingsType.BrakingCurve] as IBrakingCurveSettings;
                if (!brakingCurveSettings.Calibrated)
                    return;

                // The curve is copied to an array so that safetyless[0] below refers to the same
                // first entry that produced the first chart points.
                var safetyless = brakingCurveSettings.BrakingCurve.ToArray();
  
                foreach (var item in safetyless)
                {
                    // Speed is multiplied by 60 to give the per-minute value on the X axis. The
                    // braking distance in lines times LineHeight, divided by 1000, gives meters.
                    // For example, Speed 2.5 becomes 150.0, and 4000 lines at LineHeight 0.25
                    // becomes 1.0 m.
                    var speed = Math.Round(item.Speed * 60, 1);
                    var distance = Math.Round(item.BrakingDistanceLines * PlacementSettings.LineHeight / 1000, 2);
                    var time = Math.Round(item.TimeToStop, 2);

                    distanceSeries.Points.AddXY(speed, distance);
                    seriesTimeDefault.Points.AddXY(speed, time);
                }
                var text = "Time to stop";
                // Both markers are anchored to the first curve point. Each is a red rectangle plus
                // a text annotation showing its value rounded to two decimals with an " s" suffix.
                seriesTimeDefault.Points.First().Name = text;
                TextAnnotation ann = new RectangleAnnotation();
                ann.ToolTip = text;
                ann.BackColor = Color.Red;
                ann.Width = 2.5;
                ann.Height = 5;
                ann.AnchorOffsetY = -ann.Height / 2;
                ann.SetAnchor(seriesTimeDefault.Points.First());
                chartBrakingCurve.Annotations.Add(ann);
                ann = new TextAnnotation();
                ann.ForeColor = Color.Red;
                ann.ToolTip = text;
                ann.Text = (Math.Round(safetyless[0].TimeToStop, 2)).ToString() + " s";
                ann.SetAnchor(seriesTimeDefault.Points.First());
                chartBrakingCurve.Annotations.Add(ann);

                // The distance series gets the same pair of annotations in blue, with the first
                // entry's distance in meters and an " m" suffix.
                text = "Max braking distance";
                distanceSeries.Points.First().Name = text;
                ann = new RectangleAnnotation();
                ann.BackColor = Color.Blue;
                ann.ToolTip = text;
                ann.Width = 2.5;
                ann.Height = 5;
                ann.AnchorOffsetY = -ann.Height / 2;
                ann.SetAnchor(distanceSeries.Points.First());
                chartBrakingCurve.Annotations.Add(ann);
                ann = new TextAnnotation();
                ann.ForeColor = Color.Blue;
                ann.ToolTip = text;
                ann.Text = (Math.Round(safetyless[0].BrakingDistanceLines * PlacementSettings.LineHeight / 1000, 2)).ToString() + " m";
                ann.SetAnchor(distanceSeries.Points.First());
                chartBrakingCurve.Annotations.Add(ann);

                // Sorting happens after the annotations are anchored to DataPoint objects, so the
                // markers stay on their points. Because X is indexed, the descending sort puts the
                // highest speed at the leftmost position.
                distanceSeries.Sort(System.Windows.Forms.DataVisualization.Charting.PointSortOrder.Descending, "X");
                seriesTimeDefault.Sort(System.Windows.Forms.DataVisualization.Charting.PointSortOrder.Descending, "X");
            }
            catch (Exception e)
            {
                log.Warn(e, "error filling braking chart");
            }
        }
        /// <summary>
        /// fill and handle internal textures head settings for text and texture defects
        /// </summary>
        private void HandleEnhancedInspectionSettings()
        {
            // The combo index encodes the mode: 0 none, 1 text, 2 texture. Text wins when both are
            // enabled, so both enabled gives 1.
            var value = TextureInspectionSettings.IsEnabled ? 2 : 0;
            if (TextInspectionSettings.IsEnabled)
            {
                value = 1;
            }

            // If the index is beyond the combo's item count, both features are switched off in the
            // settings and 0 is shown. For example, with two items and texture enabled, the value
            // 2 is not below 2, so both features are disabled.
            if (value >= nqComboBoxEnhancedInspection.Items.Count)
            {
                TextureInspectionSettings.IsEnabled = false;
                TextInspectionSettings.IsEnabled = false;
                value = 0;
            }
            VisualHelper.SetIndexProgrammatically(nqComboBoxEnhancedInspection, nqComboBoxEnhancedInspection_SelectedIndexChanged, value);
            // The settings button appears only for text or texture mode.
            buttonTextInspectionSettings.Visible = value > 0;
        }
        /// <summary>
        /// Manage UI
        /// </summary>
        /// handle setting window depeding on QDefect has "Pharma" feature availaible
        private void Setup_PlacementSettings()
        {
            // The two license flags decide below whether the graphical queue and show-on-target
            // options are usable, and whether ReverseDetection is offered.
            bool pharmaFeatureVisible = s_licenseService.IsLicenseFeatureEnabled(Licenses.DefectQueuePharma);
            bool rewindReverseVisible = s_licenseService.IsLicenseFeatureEnabled(Licenses.RewindReverse);

            // A null DataSource means this is the first call. Only then is the defect queue view
            // registered and its ID stored, and the rewind options built: None and Rewinder, plus
            // ReverseDetection when the RewindReverse license is enabled. Later calls reuse that
            // list without rechecking the license.
            if (cbxRewindHandling.DataSource == null)
            {
                m_defectQueueSettingsID = m_MVVMService.RegisterViewableContent<DefectQueueSettingsView, DefectQueueSettingsViewModel>();
                List<string> settings = new List<string>() { TubeContracts.Configuration.RewindHandling.None.ToString(), TubeContracts.Configuration.RewindHandling.Rewinder.ToString() };
                if (rewindReverseVisible)
                {
                    settings.Add(TubeContracts.Configuration.RewindHandling.ReverseDetection.ToString());
                }
                VisualHelper.SetDataSourceProgrammatically(cbxRewindHandling, cbxRewindHandling_SelectedIndexChanged, settings);
            }
            nqNumericTextBox_CameraToDefect.SetText(PlacementSettings.CameraToDefect);
            nqNumericTextBox_SignalLength.SetText(PlacementSettings.DefectSignalDuration_stripes);
            nqNumericTextBox_ResumeAfterStart.SetText(PlacementSettings.ResumeAfterStart_mm);
            nqNumericTextBox_HoldBeforeStop.SetText(PlacementSettings.HoldBeforeStop_mm);
            VisualHelper.SetCheckProgrammatically(nqCheckBox_UseDefectSignalForAlarm, nqCheckBox_UseDefectSignalForAlarm_CheckedChanged, IOControlSettings.AlarmControlEnabled);
            VisualHelper.SetCheckProgrammatically(cbxUseInspectionActive, cbxUseInspectionActive_CheckedChanged, IOControlSettings.InspectionActiveControlEnabled);

            UpdatePlacementControls();

            VisualHelper.SetCheckProgrammatically(nqCheckBoxUseGraphicalQueue, nqCheckBoxUseGraphicalQueue_CheckedChanged, DefectQueueSettings.UsedQueue == UsedDefectQueue.VisualQueue);
            // The graphical queue checkbox can be changed only with the DefectQueuePharma license
            // and while rewind handling is not ReverseDetection.
            nqCheckBoxUseGraphicalQueue.Enabled = pharmaFeatureVisible && IOControlSettings.RewindHandling != TubeContracts.Configuration.RewindHandling.ReverseDetection;
            VisualHelper.SetCheckProgrammatically(nqCheckBox_DefectSignalControl, nqCheckBox_DefectSignalControl_CheckedChanged, IOControlSettings.DefectControlForCurrentModeEnabled);
            VisualHelper.SetCheckProgrammatically(nqCheckBox_RewinderControl, nqCheckBox_RewinderControl_CheckedChanged, IOControlSettings.RewinderControlForCurrentModeEnabled);
            nqNumericTextBoxWasteDetectionThreshold.SetText(FlashOffDetectionSettings.BlackThreshold);
            labelWasteDetectionThresholdMeasurementValue.Text = String.Empty;
            // The saved rewind handling is selected only if the combo has items. Its key is the
            // enum name, matching the strings placed in the data source.
            if (cbxRewindHandling.Items.Count > 0)
            {
                VisualHelper.SetSelectedKeyProgrammatically(cbxRewindHandling, cbxRewindHandling_SelectedIndexChanged, IOControlSettings.RewindHandling.ToString());
            }
            // The pharma settings button appears only when the visual queue is the one in use.
            btnPharmaSettings.Visible = DefectQueueSettings.UsedQueue == UsedDefectQueue.VisualQueue;
            cbxShowDefectOnTarget.Enabled = pharmaFeatureVisible;
            VisualHelper.SetCheckProgrammatically(cbxShowDefectOnTarget, cbxShowDefectOnTarget_CheckedChanged, DefectQueueSettings.ShowDefectOnTarget);

            ApplyPlacementOffsetOnControls();

            // While IO is not manually activated, the button text follows the rewind mode, giving
            // "Set Reverse Output" for ReverseDetection and "Set Defect Output" otherwise. When IO
            // is manually activated, the text is left untouched.
            if (!IOControlSettings.IOManuallyActivated)
            {
                string mode = (IOControlSettings.RewindHandling == TubeContracts.Configuration.RewindHandling.ReverseDetection ? "Reverse" : "Defect");
                butSetDefectOutput.Text = "Set " + mode + " Output";
            }
        }

        /// <summary>
        /// Method sets up the PDF report settings.
        /// </summary>
        private void SetupPdfReportSettings()
        {
            textBox_CompanyName.Text = PdfReportSettings.CompanyName;
            textBox_AddressLine1.Text = PdfReportSettings.AddressLine1;
            textBox_AddressLine2.Text = PdfReportSettings.AddressLine2;
            textBox_AddressLine3.Text = PdfReportSettings.AddressLine3;
            VisualHelper.SetSelectedKeyProgrammatically(nqComboBoxPdfReportDefectSize, nqComboBoxPdfReportDefectSize_SelectedIndexChanged, PdfReportSettings.InspectionDefectSizeToPdfReport.ToString());
            VisualHelper.SetCheckProgrammatically(nqCheckBoxGroupByJobName, nqCheckBoxGroupByJobName_CheckedChanged, PdfReportSettings.GroupByJobName);

            // The make-ready checkbox is shown only with the QLinkReader license and when
            // IsQLinkRewinder() is false. Its checked state is still loaded either way.
            nqCheckBoxCreateInMakeReady.Visible = s_licenseService.IsLicenseFeatureEnabled(Licenses.QLinkReader) && !s_licenseService.IsQLinkRewinder();
            VisualHelper.SetCheckProgrammatically(nqCheckBoxCreateInMakeReady, nqCheckBoxCreateInMakeReady_CheckedChanged, PdfReportSettings.CreateInMakeReady);

            ReloadCompanyLogo();

            textBox_MachineNumber.Text = PdfReportSettings.MachineNumber;
            // The handler is detached by hand while the operator list is rebuilt and the first
            // entry is selected. This keeps the selection from rewriting RecentOperators. It is
            // reattached afterwards.
            cbOperator.SelectedIndexChanged -= cbOperator_SelectedIndexChanged;
            cbOperator.Items.Clear();
            cbOperator.Items.AddRange(PdfReportSettings.RecentOperators.ToArray());
            if (cbOperator.Items.Count > 0)
                cbOperator.SelectedIndex = 0;
            cbOperator.SelectedIndexChanged += cbOperator_SelectedIndexChanged;

            VisualHelper.SetCheckProgrammatically(cbxTakeLastReportName, cbxTakeLastReportName_CheckedChanged, PdfReportSettings.UseLastReportName);

            VisualHelper.SetCheckProgrammatically(cbxAskToCreateAndShowPdfReport, cbxAskToCreateAndShowPdfReport_CheckedChanged, PdfReportSettings.AskToCreateAfterReset);
            VisualHelper.SetCheckProgrammatically(cbxAutoCreateReport, cbxAutoCreateReport_CheckedChanged, PdfReportSettings.AutomaticallyCreateReportOnRollReset);
        }
        /// <summary>
        /// Function updates the new operator in the settings
        /// </summary>
        private void cbOperator_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebuilds the recent operator list with the selected key first, followed by every
            // other item in the combo's current order. For example, items [A, B, C] with C
            // selected give [C, A, B]. Only the settings get the new order here; the combo items
            // are not reordered.
            var key = cbOperator.SelectedKey;
            var recent = new System.Collections.ObjectModel.ObservableCollection<string>();
            recent.Add(key);
            foreach (var item in cbOperator.Items)
            {
                if (item.ToString() != key)
                    recent.Add(item.ToString());
            }
            PdfReportSettings.RecentOperators = recent;
        }
        /// <summary>
        /// The sign of FlushIntervalSeconds encodes the auto-save switch. Zero or more means
        /// enabled, and a negative value means disabled while its magnitude keeps the interval. The
        /// box shows the magnitude in minutes, so -300 shows disabled with 5, and 90 shows enabled
        /// with 1.5 because of the 60d division.
        /// </summary>
        private void InitRollMapAutoSaveControls()
        {
            var flushIntervalSeconds = RollMapSettings.FlushIntervalSeconds;
            VisualHelper.SetCheckProgrammatically(cbxAutoSaveRollmap, cbxAutoSaveRollmap_CheckedChanged, flushIntervalSeconds >= 0);
            txtAutoSaveIntervalMinutes.Enabled = flushIntervalSeconds >= 0;
            txtAutoSaveIntervalMinutes.SetText((double)Math.Abs(flushIntervalSeconds / 60d));
        }

        /// <summary>
        /// Checking auto save restores the positive interval, for example -300 becomes 300. A
        /// magnitude below 6 seconds becomes 0, so -3 becomes 0.
        /// </summary>
        private void cbxAutoSaveRollmap_CheckedChanged(object sender, EventArgs e)
        {
            if (cbxAutoSaveRollmap.Checked)
            {
                var intervalSeconds = Math.Abs(RollMapSettings.FlushIntervalSeconds);
                if (intervalSeconds < 6) //below 0.1 minutes
                    intervalSeconds = 0;
                RollMapSettings.FlushIntervalSeconds = intervalSeconds;
                txtAutoSaveIntervalMinutes.Enabled = true;
            }
            else
            {
                // Unchecking negates the magnitude, so 300 becomes -300. A zero interval would
                // stay 0 and still read as enabled, so it is set to -1 instead.
                RollMapSettings.FlushIntervalSeconds = -Math.Abs(RollMapSettings.FlushIntervalSeconds);
                if (RollMapSettings.FlushIntervalSeconds == 0)
                    RollMapSettings.FlushIntervalSeconds = -1;

                txtAutoSaveIntervalMinutes.Enabled = false;
            }
        }
    }
    #endregion Klassendefinition
}
