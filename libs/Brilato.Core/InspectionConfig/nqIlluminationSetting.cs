using System;
using Brilato.Core.Illumination;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Hardware;

namespace Brilato.Core.InspectionConfig
{
    /// <summary>
    /// Flash delay, duration and upper limit of each light of one camera side, kept with the job:
    /// registered once for the stripe cameras (SettingsType.IlluminationSettings) and once for
    /// the traversing camera (SettingsType.EVIlluminationSettings). A light is off while it is not
    /// enabled; its duration then stays for when it is switched on again.
    /// </summary>
    [StoreIn(StoreIn.Job)]
    public class nqIlluminationSetting : ObservableSettings, ISettings, IIlluminationSettings
    {
        private static readonly IlluminationTimingsCalculator s_Calculator = IlluminationTimingsCalculator.Instance;

        /// <summary>
        /// Upper limit of a light's flash unless set otherwise: the longest the controller gives.
        /// </summary>
        public static readonly TimeSpan DefaultMaxDuration = s_Calculator.MaxDuration;

        private SettingsType m_Type = SettingsType.IlluminationSettings;
        private bool m_FrontLightEnabled = true;
        private TimeSpan m_FrontLightFlashDelay;
        private TimeSpan m_FrontLightFlashDuration = nqConst.MinimumFlashDuration;
        private TimeSpan m_FrontLightMaxDuration = DefaultMaxDuration;
        private bool m_UVLightEnabled;
        private TimeSpan m_UVLightFlashDelay;
        private TimeSpan m_UVLightFlashDuration = nqConst.MinimumFlashDuration;
        private TimeSpan m_UVLightMaxDuration = DefaultMaxDuration;
        private bool m_BackLight1Enabled;
        private TimeSpan m_BackLight1FlashDelay;
        private TimeSpan m_BackLight1FlashDuration = nqConst.MinimumFlashDuration;
        private TimeSpan m_BackLight1MaxDuration = DefaultMaxDuration;
        private bool m_BackLight2Enabled;
        private TimeSpan m_BackLight2FlashDelay;
        private TimeSpan m_BackLight2FlashDuration = nqConst.MinimumFlashDuration;
        private TimeSpan m_BackLight2MaxDuration = DefaultMaxDuration;
        private TimeSpan m_ExposureTimeOffset;

        /// <summary>
        /// The stripe cameras' lights.
        /// </summary>
        public nqIlluminationSetting()
        {
        }

        /// <summary>
        /// The lights of the side that type names (IlluminationSettings or EVIlluminationSettings).
        /// </summary>
        public nqIlluminationSetting(SettingsType type)
        {
            m_Type = type;
        }

        public SettingsType[] Type => new[] { m_Type };

        public Settingsgroup Settingsgroup => Settingsgroup.Inspection;

        /// <summary>
        /// "IlluminationSettings" or "EVIlluminationSettings": each side has a file of its own.
        /// </summary>
        public string Name => m_Type.ToString();

        public bool FrontLightEnabled { get { return m_FrontLightEnabled; } set { SetValue(ref m_FrontLightEnabled, value); } }
        public TimeSpan FrontLightFlashDelay { get { return m_FrontLightFlashDelay; } set { SetValue(ref m_FrontLightFlashDelay, value); } }
        public TimeSpan FrontLightFlashDuration { get { return m_FrontLightFlashDuration; } set { SetValue(ref m_FrontLightFlashDuration, Limit(value, m_FrontLightMaxDuration)); } }
        public TimeSpan FrontLightMaxDuration { get { return m_FrontLightMaxDuration; } set { SetValue(ref m_FrontLightMaxDuration, value); } }

        public bool UVLightEnabled { get { return m_UVLightEnabled; } set { SetValue(ref m_UVLightEnabled, value); } }
        public TimeSpan UVLightFlashDelay { get { return m_UVLightFlashDelay; } set { SetValue(ref m_UVLightFlashDelay, value); } }
        public TimeSpan UVLightFlashDuration { get { return m_UVLightFlashDuration; } set { SetValue(ref m_UVLightFlashDuration, Limit(value, m_UVLightMaxDuration)); } }
        public TimeSpan UVLightMaxDuration { get { return m_UVLightMaxDuration; } set { SetValue(ref m_UVLightMaxDuration, value); } }

        public bool BackLight1Enabled { get { return m_BackLight1Enabled; } set { SetValue(ref m_BackLight1Enabled, value); } }
        public TimeSpan BackLight1FlashDelay { get { return m_BackLight1FlashDelay; } set { SetValue(ref m_BackLight1FlashDelay, value); } }
        public TimeSpan BackLight1FlashDuration { get { return m_BackLight1FlashDuration; } set { SetValue(ref m_BackLight1FlashDuration, Limit(value, m_BackLight1MaxDuration)); } }
        public TimeSpan BackLight1MaxDuration { get { return m_BackLight1MaxDuration; } set { SetValue(ref m_BackLight1MaxDuration, value); } }

        /// <summary>
        /// The second back light is the contour light.
        /// </summary>
        public bool BackLight2Enabled { get { return m_BackLight2Enabled; } set { SetValue(ref m_BackLight2Enabled, value); } }
        public TimeSpan BackLight2FlashDelay { get { return m_BackLight2FlashDelay; } set { SetValue(ref m_BackLight2FlashDelay, value); } }
        public TimeSpan BackLight2FlashDuration { get { return m_BackLight2FlashDuration; } set { SetValue(ref m_BackLight2FlashDuration, Limit(value, m_BackLight2MaxDuration)); } }
        public TimeSpan BackLight2MaxDuration { get { return m_BackLight2MaxDuration; } set { SetValue(ref m_BackLight2MaxDuration, value); } }

        public TimeSpan ExposureTimeOffset { get { return m_ExposureTimeOffset; } set { SetValue(ref m_ExposureTimeOffset, value); } }

        public double ToMicrons(TimeSpan timeSpan) => s_Calculator.ToMicrons(timeSpan);

        public TimeSpan FromMicrons(double microns) => s_Calculator.FromMicrons(microns);

        /// <summary>
        /// The duration of a typed value in µs, no shorter than the shortest flash.
        /// </summary>
        public TimeSpan GetValidInputDurations(uint inputValue)
        {
            TimeSpan value = FromMicrons(inputValue);
            return value < nqConst.MinimumFlashDuration ? nqConst.MinimumFlashDuration : value;
        }

        /// <summary>
        /// A delay in µs, negative values as 0.
        /// </summary>
        public TimeSpan GetValidFlashDelay(int value) => FromMicrons(Math.Max(0, value));

        /// <summary>
        /// The flash the controller can give nearest to the µs value: a whole number of its steps
        /// within its limits.
        /// </summary>
        public TimeSpan GetNearestFlashDuration(uint rounded)
        {
            double step = s_Calculator.FlashDurationIncrementInMicrons;
            double microns = Math.Round(rounded / step) * step;
            microns = Math.Max(ToMicrons(s_Calculator.MinDuration), Math.Min(ToMicrons(s_Calculator.MaxDuration), microns));
            return FromMicrons(microns);
        }

        /// <summary>
        /// Copies the values of another nqIlluminationSetting (its side stays as it is); anything
        /// else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is nqIlluminationSetting source)
            {
                // The limits first, so the durations are limited by the new ones.
                FrontLightMaxDuration = source.FrontLightMaxDuration;
                UVLightMaxDuration = source.UVLightMaxDuration;
                BackLight1MaxDuration = source.BackLight1MaxDuration;
                BackLight2MaxDuration = source.BackLight2MaxDuration;
                FrontLightEnabled = source.FrontLightEnabled;
                FrontLightFlashDelay = source.FrontLightFlashDelay;
                FrontLightFlashDuration = source.FrontLightFlashDuration;
                UVLightEnabled = source.UVLightEnabled;
                UVLightFlashDelay = source.UVLightFlashDelay;
                UVLightFlashDuration = source.UVLightFlashDuration;
                BackLight1Enabled = source.BackLight1Enabled;
                BackLight1FlashDelay = source.BackLight1FlashDelay;
                BackLight1FlashDuration = source.BackLight1FlashDuration;
                BackLight2Enabled = source.BackLight2Enabled;
                BackLight2FlashDelay = source.BackLight2FlashDelay;
                BackLight2FlashDuration = source.BackLight2FlashDuration;
                ExposureTimeOffset = source.ExposureTimeOffset;
            }
        }

        /// <summary>
        /// A flash is never longer than the light's upper limit.
        /// </summary>
        private static TimeSpan Limit(TimeSpan duration, TimeSpan maximum)
        {
            return duration > maximum ? maximum : duration;
        }
    }
}
