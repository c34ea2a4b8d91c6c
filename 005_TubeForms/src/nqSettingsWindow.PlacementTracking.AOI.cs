/*
 * Keeps the stripe camera's AOI start offset no larger than its expansion size and reapplies the
 * AOI to the camera after each change. Each handler clamps its value against the other setting,
 * stores it, and then calls ChangeAoiSettingsOnCamera. That method runs the AOI setup while the
 * system is paused and then updates the label.
 */
using AuxiliaryFunctions.CommandLineParser;
using Brilato.Core;
using System;
using System.Windows.Forms;

namespace TubeForms
{
    partial class nqSettingsWindow
    {
        private void nqNumericTextBox_AoiStartOffset_ValueChanged(object sender, object value, out object acceptedValue)
        {
            // Example: with an expansion size of 100, entering 150 stores 100.
            StripeCameraSettings.AoiStartOffset = Math.Min(StripeCameraSettings.AoiExpansionSize, (int)value);
            acceptedValue = StripeCameraSettings.AoiStartOffset;
            ChangeAoiSettingsOnCamera();
        }

        private void nqNumericTextBox_AoiExpansion_ValueChanged(object sender, object value, out object acceptedValue)
        {
            StripeCameraSettings.AoiExpansionSize = Math.Max(StripeCameraSettings.AoiStartOffset, (int)value);
            acceptedValue = StripeCameraSettings.AoiExpansionSize;
            ChangeAoiSettingsOnCamera();
        }

        private void ChangeAoiSettingsOnCamera()
        {
            // When this command-line argument is set, the method returns before pausing, so
            // neither the camera nor the label is touched.
            if (Arguments.Instance["usesim *(\\S+) *(\\d*) *(\\d*)"].IsSet)
                return; // No AOI settings for SIM

            this.PerformActionWhenCameraStopped(uEyeInitStripeAOI);
            this.UpdateCameraAoiLabel();
        }
        
        /// <summary>
        /// Pauses the system around the action and restores the earlier pause state afterwards. If
        /// the action throws, ResumeSystem is still reached.
        /// </summary>
        private void PerformActionWhenCameraStopped(Action a)
        {
            bool wasPaused = this.PauseSystem();

            try
            {
                a.Invoke();
            }
            finally
            {
                this.ResumeSystem(wasPaused);
            }
        }        
    }
}
