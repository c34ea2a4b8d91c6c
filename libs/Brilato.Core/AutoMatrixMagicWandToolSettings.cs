using System;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry.ServiceContracts;

namespace Brilato.Core
{
    /// <summary>
    /// The zone editor's magic wand, kept with the job: how many grey values a pixel may differ
    /// from the pressed one to be selected with it (within the minimum and maximum). How the
    /// selection is closed and grown is the system's (GD.SystemSettings.ZoneProcessingConfiguration
    /// .MagicWandToolSettings).
    /// </summary>
    [StoreIn(StoreIn.Job)]
    public class AutoMatrixMagicWandToolSettings : ObservableSettings, ISettings
    {
        private byte m_ThresholdAsGrayValue = 20;
        private byte m_MinimumThresholdInGrayValues = 1;
        private byte m_MaximumThresholdInGrayValues = 100;

        public SettingsType[] Type => new[] { SettingsType.AutoMatrixMagicWand };

        public Settingsgroup Settingsgroup => Settingsgroup.Inspection;

        public string Name => "AutoMatrixMagicWand";

        public byte ThresholdAsGrayValue
        {
            get { return m_ThresholdAsGrayValue; }
            set { SetValue(ref m_ThresholdAsGrayValue, Math.Max(m_MinimumThresholdInGrayValues, Math.Min(m_MaximumThresholdInGrayValues, value))); }
        }

        public byte MinimumThresholdInGrayValues
        {
            get { return m_MinimumThresholdInGrayValues; }
            set
            {
                SetValue(ref m_MinimumThresholdInGrayValues, value);
                MaximumThresholdInGrayValues = Math.Max(m_MaximumThresholdInGrayValues, value);
            }
        }

        public byte MaximumThresholdInGrayValues
        {
            get { return m_MaximumThresholdInGrayValues; }
            set
            {
                SetValue(ref m_MaximumThresholdInGrayValues, Math.Max(m_MinimumThresholdInGrayValues, value));
                ThresholdAsGrayValue = m_ThresholdAsGrayValue;
            }
        }

        /// <summary>
        /// Pixels the selection grows by (the system's magic wand settings).
        /// </summary>
        public int ExpansionSizeInPixel
        {
            get { return GD.SystemSettings.ZoneProcessingConfiguration.MagicWandToolSettings.ExpansionSizeInPixel; }
            set { GD.SystemSettings.ZoneProcessingConfiguration.MagicWandToolSettings.ExpansionSizeInPixel = value; }
        }

        /// <summary>
        /// Largest hole in the selection that is closed (the system's magic wand settings).
        /// </summary>
        public int FillingHoleSizeInPixel
        {
            get { return GD.SystemSettings.ZoneProcessingConfiguration.MagicWandToolSettings.FillingHoleSizeInPixel; }
            set { GD.SystemSettings.ZoneProcessingConfiguration.MagicWandToolSettings.FillingHoleSizeInPixel = value; }
        }

        /// <summary>
        /// Copies the values of another AutoMatrixMagicWandToolSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is AutoMatrixMagicWandToolSettings source)
            {
                MinimumThresholdInGrayValues = source.MinimumThresholdInGrayValues;
                MaximumThresholdInGrayValues = source.MaximumThresholdInGrayValues;
                ThresholdAsGrayValue = source.ThresholdAsGrayValue;
            }
        }
    }
}
