using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using TubeStorage.Xml;
using Mode = TubeContracts.Configuration.AutoWasteMode;

namespace Brilato.Core.SystemSettings
{
    /// <summary>
    /// Automatic waste marking of the machine (GD.SystemSettings.WasteConfiguration), which the
    /// settings window's auto waste page sets (registered as AutoWaste). The inspection hands the
    /// three values to the waste state processing of each repeat while AutoWasteMode is on.
    /// </summary>
    public class WasteConfiguration : ISettings, IAutoWasteSettings
    {
        [XmlSerializeNonPublic]
        private Mode m_AutoWasteMode;

        public SettingsType[] Type => new[] { SettingsType.AutoWaste };

        public Settingsgroup Settingsgroup => Settingsgroup.Inspection;

        public string Name => "AutoWaste";

        /// <summary>
        /// True when waste is marked automatically: in every mode of the settings window but
        /// Disabled.
        /// </summary>
        public bool AutoWasteMode => m_AutoWasteMode != Mode.Disabled;

        Mode IAutoWasteSettings.AutoWasteMode
        {
            get { return m_AutoWasteMode; }
            set { m_AutoWasteMode = value; }
        }

        bool IAutoWasteSettings.AutoWasteEnabled => AutoWasteMode;

        public int ActivationCount { get; set; }

        public int SkipInspectionCount { get; set; }

        public int SampleDistance { get; set; }

        public bool StoreSamples { get; set; }

        /// <summary>
        /// Copies the values of another WasteConfiguration; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is WasteConfiguration source)
            {
                m_AutoWasteMode = source.m_AutoWasteMode;
                ActivationCount = source.ActivationCount;
                SkipInspectionCount = source.SkipInspectionCount;
                SampleDistance = source.SampleDistance;
                StoreSamples = source.StoreSamples;
            }
        }
    }
}
