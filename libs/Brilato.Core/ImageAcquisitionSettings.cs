/*
 * Keeps the traversing camera's image spacing options as clamped, observable fields stored with
 * the system. The corrected repeat height is only read from GD.Settings. Assign copies from any
 * IImageAcquisitionSettings through the setters, so the clamps hold for copied values too.
 */
using System;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;

namespace Brilato.Core
{
    /// <summary>
    /// How the images of the web are taken, kept with the system: the longest distance between
    /// two traversing camera images (1000 mm at first; no less than 1 mm).
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class ImageAcquisitionSettings : ObservableSettings, ISettings, IImageAcquisitionSettings
    {
        private double m_TraversingCamera_MaxDistanceBetweenImages_mm = 1000.0;
        /// <summary>
        /// Starts at 100 mm, and the setter keeps it at 0 or more. Nothing here ties it to the
        /// maximum distance.
        /// </summary>
        private double m_TraversingCamera_DistanceBetweenImages_mm = 100.0;
        private int m_TraversingCamera_NumberOfLabelsOnCylinder = 1;
        private bool m_TraversingCamera_IsHardwareFullResolutionMode;

        public SettingsType[] Type => new[] { SettingsType.ImageAcquisition };

        public Settingsgroup Settingsgroup => Settingsgroup.Common;

        public string Name => "ImageAcquisition";

        public double TraversingCamera_MaxDistanceBetweenImages_mm
        {
            get { return m_TraversingCamera_MaxDistanceBetweenImages_mm; }
            // For example, 0.5 mm is stored as 1 mm.
            set { SetValue(ref m_TraversingCamera_MaxDistanceBetweenImages_mm, Math.Max(1.0, value)); }
        }

        /// <summary>
        /// Copies the values of another IImageAcquisitionSettings; anything else is ignored.
        /// </summary>
        public int CameraRepeatHeightCorrected_lines => GD.Settings.CameraRepeatHeightCorrected_lines;

        public double TraversingCamera_DistanceBetweenImages_mm
        {
            get { return m_TraversingCamera_DistanceBetweenImages_mm; }
            // Negative values become 0; 0 itself is allowed.
            set { SetValue(ref m_TraversingCamera_DistanceBetweenImages_mm, Math.Max(0.0, value)); }
        }

        /// <summary>
        /// At least one.
        /// </summary>
        public int TraversingCamera_NumberOfLabelsOnCylinder
        {
            get { return m_TraversingCamera_NumberOfLabelsOnCylinder; }
            set { SetValue(ref m_TraversingCamera_NumberOfLabelsOnCylinder, Math.Max(1, value)); }
        }

        public bool TraversingCamera_IsHardwareFullResolutionMode
        {
            get { return m_TraversingCamera_IsHardwareFullResolutionMode; }
            set { SetValue(ref m_TraversingCamera_IsHardwareFullResolutionMode, value); }
        }

        /// <summary>
        /// Copies the four stored values of another IImageAcquisitionSettings and ignores anything
        /// else. CameraRepeatHeightCorrected_lines is not copied, since it is read from
        /// GD.Settings.
        /// </summary>
        public void Assign(object other)
        {
            if (other is IImageAcquisitionSettings source)
            {
                // The setters apply their clamps and notify only values that changed.
                TraversingCamera_MaxDistanceBetweenImages_mm = source.TraversingCamera_MaxDistanceBetweenImages_mm;
                TraversingCamera_DistanceBetweenImages_mm = source.TraversingCamera_DistanceBetweenImages_mm;
                TraversingCamera_NumberOfLabelsOnCylinder = source.TraversingCamera_NumberOfLabelsOnCylinder;
                TraversingCamera_IsHardwareFullResolutionMode = source.TraversingCamera_IsHardwareFullResolutionMode;
            }
        }
    }
}
