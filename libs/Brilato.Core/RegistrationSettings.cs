using System;
using System.Drawing;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry.ServiceContracts;

namespace Brilato.Core
{
    /// <summary>
    /// The synchronisation of the repeats with the reference image, kept with the job: across the
    /// web (X) and along it (Y). Y is the job setting GD.Settings.DisableYSynchronisation, whose
    /// changes the program follows.
    /// </summary>
    [StoreIn(StoreIn.Job)]
    public class RegistrationSettings : ObservableSettings, ISettings
    {
        private bool m_DisableXSynchronisation;
        private bool m_DisableXCoarseRegistration;
        private bool m_DisableYCoarseRegistration;
        private bool m_EnableRegistrationFineTuning = true;
        private bool m_HistogramUseSquaresForX;
        private bool m_HistogramUseSquaresForY;
        private int m_HistoYLimitTop_px;
        private int m_HistoYLimitBottom_px;
        private RectangleF m_RegistrationZoneInImagePixel;
        private double m_WebMovementXMax_mm = 5.0;

        /// <summary>
        /// The most the web may be allowed to move across, in millimetres.
        /// </summary>
        public const double MaxWebMovement_mm = 20.0;

        public SettingsType[] Type => new[] { SettingsType.Registration };

        public Settingsgroup Settingsgroup => Settingsgroup.Inspection;

        public string Name => "Registration";

        /// <summary>
        /// True: the repeats are not moved across the web to the reference.
        /// </summary>
        public bool DisableXSynchronisation
        {
            get { return m_DisableXSynchronisation; }
            set { SetValue(ref m_DisableXSynchronisation, value); }
        }

        /// <summary>
        /// True: the repeats are not synchronised along the web (GD.Settings).
        /// </summary>
        public bool DisableYSynchronisation
        {
            get { return GD.Settings.DisableYSynchronisation; }
            set
            {
                if (value == GD.Settings.DisableYSynchronisation)
                {
                    return;
                }
                GD.Settings.DisableYSynchronisation = value;
                NotifyPropertyChange();
            }
        }

        /// <summary>
        /// True: the coarse registration does not search across (X) or along (Y) the web.
        /// </summary>
        public bool DisableXCoarseRegistration
        {
            get { return m_DisableXCoarseRegistration; }
            set
            {
                if (SetValue(ref m_DisableXCoarseRegistration, value))
                {
                    NotifyPropertyChange(nameof(CoarseRegistrationEnabled));
                }
            }
        }

        public bool DisableYCoarseRegistration
        {
            get { return m_DisableYCoarseRegistration; }
            set
            {
                if (SetValue(ref m_DisableYCoarseRegistration, value))
                {
                    NotifyPropertyChange(nameof(CoarseRegistrationEnabled));
                }
            }
        }

        /// <summary>
        /// True while the coarse registration searches in at least one direction.
        /// </summary>
        public bool CoarseRegistrationEnabled => !m_DisableXCoarseRegistration || !m_DisableYCoarseRegistration;

        /// <summary>
        /// True: the coarse registration is refined to the pixel.
        /// </summary>
        public bool EnableRegistrationFineTuning
        {
            get { return m_EnableRegistrationFineTuning; }
            set { SetValue(ref m_EnableRegistrationFineTuning, value); }
        }

        /// <summary>
        /// True: the registration histograms compare by the sum of squared differences instead of
        /// the sum of absolute differences, across (X) and along (Y) the web.
        /// </summary>
        public bool HistogramUseSquaresForX
        {
            get { return m_HistogramUseSquaresForX; }
            set { SetValue(ref m_HistogramUseSquaresForX, value); }
        }

        public bool HistogramUseSquaresForY
        {
            get { return m_HistogramUseSquaresForY; }
            set { SetValue(ref m_HistogramUseSquaresForY, value); }
        }

        /// <summary>
        /// Lines of the repeat left out of the coarse registration at its top and bottom.
        /// </summary>
        public int HistoYLimitTop_px
        {
            get { return m_HistoYLimitTop_px; }
            set { SetValue(ref m_HistoYLimitTop_px, value); }
        }

        public int HistoYLimitBottom_px
        {
            get { return m_HistoYLimitBottom_px; }
            set { SetValue(ref m_HistoYLimitBottom_px, value); }
        }

        /// <summary>
        /// The registration zone in the reference image, in pixels.
        /// </summary>
        public RectangleF RegistrationZoneInImagePixel
        {
            get { return m_RegistrationZoneInImagePixel; }
            set { SetValue(ref m_RegistrationZoneInImagePixel, value); }
        }

        /// <summary>
        /// The most the web may move across between two repeats, in millimetres: 0 to
        /// WebMovementLimit_mm.
        /// </summary>
        public double WebMovementXMax_mm
        {
            get { return m_WebMovementXMax_mm; }
            set { SetValue(ref m_WebMovementXMax_mm, Math.Max(0.0, Math.Min(MaxWebMovement_mm, value))); }
        }

        public double WebMovementLimit_mm => MaxWebMovement_mm;

        /// <summary>
        /// Copies the values of another RegistrationSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is RegistrationSettings source)
            {
                DisableXSynchronisation = source.DisableXSynchronisation;
                DisableYSynchronisation = source.DisableYSynchronisation;
                DisableXCoarseRegistration = source.DisableXCoarseRegistration;
                DisableYCoarseRegistration = source.DisableYCoarseRegistration;
                EnableRegistrationFineTuning = source.EnableRegistrationFineTuning;
                HistogramUseSquaresForX = source.HistogramUseSquaresForX;
                HistogramUseSquaresForY = source.HistogramUseSquaresForY;
                HistoYLimitTop_px = source.HistoYLimitTop_px;
                HistoYLimitBottom_px = source.HistoYLimitBottom_px;
                RegistrationZoneInImagePixel = source.RegistrationZoneInImagePixel;
                WebMovementXMax_mm = source.WebMovementXMax_mm;
            }
        }
    }
}
