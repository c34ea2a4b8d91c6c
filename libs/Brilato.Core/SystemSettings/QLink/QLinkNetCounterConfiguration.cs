using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration.QLink;
using TubeStorage.Xml;

namespace Brilato.Core.SystemSettings.QLink
{
    /// <summary>
    /// What the QLink net counters show, at the press and at the slitter, kept with the system;
    /// the settings window's net counter page sets them. Every column is shown until it is turned
    /// off.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class QLinkNetCounterConfiguration : ISettings, IQLinkNetCounterSettings
    {
        [XmlSerializeNonPublic]
        private PressNetCounterSettings m_Press = new PressNetCounterSettings();
        [XmlSerializeNonPublic]
        private SlitterNetCounterSettings m_Slitter = new SlitterNetCounterSettings();

        public SettingsType[] Type => new[] { SettingsType.QLinkNetCounter };

        public Settingsgroup Settingsgroup => Settingsgroup.QLink;

        public string Name => "QLinkNetCounter";

        public IPressNetCounterSettings Press => m_Press;

        public ISlitterNetCounterSettings Slitter => m_Slitter;

        /// <summary>
        /// Takes the values of another net counter configuration; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is QLinkNetCounterConfiguration source)
            {
                m_Press = source.m_Press;
                m_Slitter = source.m_Slitter;
            }
        }
    }

    /// <summary>
    /// The columns the press's net counter shows.
    /// </summary>
    public class PressNetCounterSettings : IPressNetCounterSettings
    {
        public bool ShowLabels { get; set; } = true;
        public bool ShowLengthTotal { get; set; } = true;
        public bool ShowLengthNet { get; set; } = true;
        public bool ShowRepeats { get; set; } = true;
        public bool ShowDefects { get; set; } = true;
        public bool ShowDefectRate { get; set; } = true;
    }

    /// <summary>
    /// The slitter's net counter: its columns for the order, the roll and the lanes, and its
    /// limits between good, in between and waste.
    /// </summary>
    public class SlitterNetCounterSettings : ISlitterNetCounterSettings
    {
        public NetCounterMode CountMode { get; set; }
        public int GoodLimitAbsolute { get; set; }
        public int WasteLimitAbsolute { get; set; }
        public double GoodLimitRelative { get; set; }
        public double WasteLimitRelative { get; set; }
        public bool ShowOrderLabels { get; set; } = true;
        public bool ShowOrderLengthTotal { get; set; } = true;
        public bool ShowOrderLengthNet { get; set; } = true;
        public bool ShowOrderDefectRate { get; set; } = true;
        public bool ShowOrderRepeats { get; set; } = true;
        public bool ShowRollLabels { get; set; } = true;
        public bool ShowRollLengthTotal { get; set; } = true;
        public bool ShowRollLengthNet { get; set; } = true;
        public bool ShowRollDefectRate { get; set; } = true;
        public bool ShowRollDefects { get; set; } = true;
        public bool ShowRollRepeats { get; set; } = true;
        public bool ShowLanesLabels { get; set; } = true;
        public bool ShowLanesLengthTotal { get; set; } = true;
        public bool ShowLanesLengthNet { get; set; } = true;
        public bool ShowLanesDefectRate { get; set; } = true;
        public bool ShowLanesDefects { get; set; } = true;
    }
}
