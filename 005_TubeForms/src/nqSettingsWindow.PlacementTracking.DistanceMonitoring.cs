/*
 * Turns the upsample combo index into a power-of-two scale for both axes and shows a warning when
 * a reference image exists.
 */
using System;
using System.Windows.Forms;

namespace TubeForms
{

    partial class nqSettingsWindow
    {
        private void nqComboBoxDistanceMonitoringIconBasedUpsampleRate_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 gives 1 and index 2 gives 4.
            int selectedValue = (int)Math.Pow(2, nqComboBoxDistanceMonitoringIconBasedUpsampleRate.SelectedIndex);

            DistanceMonitoringConfiguration.IconBasedUpSamplingScaleX = selectedValue;
            DistanceMonitoringConfiguration.IconBasedUpSamplingScaleY = selectedValue;

            if (ReferenceImageService.ReferenceImagePresent)
            {
                this.labelDistanceMonitoringWarningOnSampleRateChange.Visible = true;
            }
        }
    }
}
