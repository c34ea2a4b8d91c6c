/*
 * Holds the averaging options of the inspection as observable, XML-stored properties whose setters
 * go through SetValue, which raises the change notice. Enabled and RepeatCount together decide
 * Active, so each of them also raises a notice for Active when it changes. Colours are kept as
 * ARGB integers for storage and converted on each get and set. Assign copies another instance
 * through the setters, so their clamps and notices apply.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeStorage.Xml;

namespace Brilato.Core
{
    /// <summary>
    /// Averaging of the reference over several repeats and the overlay of the minimum and maximum
    /// images it gives, kept with the system. Averaging is active when it is enabled and more
    /// than one repeat is averaged.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class AveragingSettings : ObservableSettings, ISettings
    {
        private bool m_Enabled;
        /// <summary>
        /// Starts at 1, the least RepeatCount allows, so a new instance is inactive.
        /// </summary>
        private int m_RepeatCount = 1;
        private int m_ErosionSize;
        private int m_DilationSize;
        private bool m_AveragingMapAll;
        private bool m_MinImageOverlay;
        private bool m_MaxImageOverlay;
        private double m_DifferenceAmplificationFactor = 1.0;
        private bool m_ShowOnReferenceImage;
        private bool m_AutoDiscardReferenceRepeat;
        private double m_RegistrationPrecision;

        // The colours are stored as ARGB values.
        [XmlSerializeNonPublic]
        private int m_MinOverlayColor = Color.Blue.ToArgb();
        [XmlSerializeNonPublic]
        private int m_MaxOverlayColor = Color.Red.ToArgb();
        [XmlSerializeNonPublic]
        private int m_BackgroundColor = Color.Black.ToArgb();

        public SettingsType[] Type => new[] { SettingsType.Averaging };

        public Settingsgroup Settingsgroup => Settingsgroup.Inspection;

        public string Name => "Averaging";

        public bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                // Active depends on Enabled, so its notice is raised too, but only when SetValue
                // reports a change.
                if (SetValue(ref m_Enabled, value))
                {
                    NotifyPropertyChange(nameof(Active));
                }
            }
        }

        /// <summary>
        /// Repeats averaged; 1 (the least) averages nothing.
        /// </summary>
        public int RepeatCount
        {
            get { return m_RepeatCount; }
            set
            {
                // Values below 1 are raised to 1, so 0 or -3 stores 1. A change then also notifies
                // Active, which needs more than one repeat.
                if (SetValue(ref m_RepeatCount, Math.Max(1, value)))
                {
                    NotifyPropertyChange(nameof(Active));
                }
            }
        }

        /// <summary>
        /// For example, Enabled with RepeatCount 1 is inactive, while Enabled with RepeatCount 2 is
        /// active.
        /// </summary>
        public bool Active => Enabled && RepeatCount > 1;

        public int ErosionSize
        {
            get { return m_ErosionSize; }
            set { SetValue(ref m_ErosionSize, value); }
        }

        public int DilationSize
        {
            get { return m_DilationSize; }
            set { SetValue(ref m_DilationSize, value); }
        }

        public bool AveragingMapAll
        {
            get { return m_AveragingMapAll; }
            set { SetValue(ref m_AveragingMapAll, value); }
        }

        public bool MinImageOverlay
        {
            get { return m_MinImageOverlay; }
            set { SetValue(ref m_MinImageOverlay, value); }
        }

        public bool MaxImageOverlay
        {
            get { return m_MaxImageOverlay; }
            set { SetValue(ref m_MaxImageOverlay, value); }
        }

        /// <summary>
        /// The Color wrappers are left out of the XML store by XmlIgnore. The integer fields marked
        /// XmlSerializeNonPublic are stored instead, and FromArgb rebuilds the colour on each read.
        /// </summary>
        [XmlIgnore]
        public Color MinOverlayColor
        {
            get { return Color.FromArgb(m_MinOverlayColor); }
            // Colours are compared as ARGB integers, so two colours with equal ARGB but different
            // names count as the same and raise no notice.
            set { SetValue(ref m_MinOverlayColor, value.ToArgb()); }
        }

        [XmlIgnore]
        public Color MaxOverlayColor
        {
            get { return Color.FromArgb(m_MaxOverlayColor); }
            set { SetValue(ref m_MaxOverlayColor, value.ToArgb()); }
        }

        /// <summary>
        /// Fills the reference behind the overlays, so they stand apart from it.
        /// </summary>
        [XmlIgnore]
        public Color BackgroundColor
        {
            get { return Color.FromArgb(m_BackgroundColor); }
            set { SetValue(ref m_BackgroundColor, value.ToArgb()); }
        }

        public double DifferenceAmplificationFactor
        {
            get { return m_DifferenceAmplificationFactor; }
            set { SetValue(ref m_DifferenceAmplificationFactor, value); }
        }

        public bool ShowOnReferenceImage
        {
            get { return m_ShowOnReferenceImage; }
            set { SetValue(ref m_ShowOnReferenceImage, value); }
        }

        /// <summary>
        /// A repeat whose fine registration precision is not above RegistrationPrecision is
        /// dropped from the averaging.
        /// </summary>
        public bool AutoDiscardReferenceRepeat
        {
            get { return m_AutoDiscardReferenceRepeat; }
            set { SetValue(ref m_AutoDiscardReferenceRepeat, value); }
        }

        /// <summary>
        /// 0 discards nothing.
        /// </summary>
        public double RegistrationPrecision
        {
            get { return m_RegistrationPrecision; }
            set { SetValue(ref m_RegistrationPrecision, value); }
        }

        /// <summary>
        /// Copies the values of another AveragingSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            // Any other type, null included, leaves every value as it is.
            if (other is AveragingSettings source)
            {
                Enabled = source.Enabled;
                // Goes through the setter, so the value is clamped to at least 1 again and Active
                // is notified if it changes.
                RepeatCount = source.RepeatCount;
                ErosionSize = source.ErosionSize;
                DilationSize = source.DilationSize;
                AveragingMapAll = source.AveragingMapAll;
                MinImageOverlay = source.MinImageOverlay;
                MaxImageOverlay = source.MaxImageOverlay;
                // Colours pass through Color and back to ARGB, giving the same integers the source
                // holds.
                MinOverlayColor = source.MinOverlayColor;
                MaxOverlayColor = source.MaxOverlayColor;
                BackgroundColor = source.BackgroundColor;
                DifferenceAmplificationFactor = source.DifferenceAmplificationFactor;
                ShowOnReferenceImage = source.ShowOnReferenceImage;
                AutoDiscardReferenceRepeat = source.AutoDiscardReferenceRepeat;
                // Each setter raises a notice only for a value that differs, so assigning an equal
                // instance raises none.
                RegistrationPrecision = source.RegistrationPrecision;
            }
        }
    }
}
