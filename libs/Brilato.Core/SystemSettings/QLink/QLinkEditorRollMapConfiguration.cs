/*
 * Keeps the roll map settings used by the workflow editor, registered only under RollMapBase. The
 * four defect colours are stored as ARGB numbers in private fields. Their Color properties are
 * marked XmlIgnore and convert on every read and write through the ToArgb and FromArgb helpers of
 * QLinkRewinderConfiguration. The remaining values match the corresponding ones in RollMapSettings
 * and have the same defaults. Assign copies everything through the public properties.
 */
using System.Windows.Media;
using System.Xml.Serialization;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using TubeStorage.Xml;

namespace Brilato.Core.SystemSettings.QLink
{
    /// <summary>
    /// Roll map settings of the QLink workflow editor, kept with the system: the roll map's
    /// direction and auto full scale, and the colours of the defect size classes, stored as ARGB
    /// numbers.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class QLinkEditorRollMapConfiguration : ObservableSettings, ISettings, IQLinkRollMapConfiguration
    {
        /// <summary>
        /// Default colours are green for accepted defects, gold for small, orange for medium and
        /// red for large; each is converted to a number whenever an instance is built.
        /// </summary>
        [XmlSerializeNonPublic]
        private uint m_AcceptedDefectColor = QLinkRewinderConfiguration.ToArgb(Colors.Green);
        [XmlSerializeNonPublic]
        private uint m_SmallDefectColor = QLinkRewinderConfiguration.ToArgb(Colors.Gold);
        [XmlSerializeNonPublic]
        private uint m_MediumDefectColor = QLinkRewinderConfiguration.ToArgb(Colors.Orange);
        [XmlSerializeNonPublic]
        private uint m_LargeDefectColor = QLinkRewinderConfiguration.ToArgb(Colors.Red);

        /// <summary>
        /// The direction starts empty, as in RollMapSettings, but here setting it raises no
        /// appearance event.
        /// </summary>
        private string m_RollmapDirection = string.Empty;
        private bool m_AutoFullScaleEnabledOnStartUp;
        private int m_AutoFullScaleMaximumNumberOfDefects = 100;
        /// <summary>
        /// The repeat width starts at 100 screen pixels, and the defect data flush interval starts
        /// at 30 seconds.
        /// </summary>
        private double m_UserPreferredRepeatWidthInScreenPixel = 100;
        private int m_FlushIntervalSeconds = 30;
        private bool m_ShowCameraErrors;

        /// <summary>
        /// The roll map settings of the editor's process, where TubeScan's own are not registered.
        /// </summary>
        public SettingsType[] Type => new[] { SettingsType.RollMapBase };

        public Settingsgroup Settingsgroup => Settingsgroup.Rollmap;

        public string Name => "QLinkEditorRollMap";

        public string RollmapDirection { get { return m_RollmapDirection; } set { SetValue(ref m_RollmapDirection, value); } }
        public bool AutoFullScaleEnabledOnStartUp { get { return m_AutoFullScaleEnabledOnStartUp; } set { SetValue(ref m_AutoFullScaleEnabledOnStartUp, value); } }
        public int AutoFullScaleMaximumNumberOfDefects { get { return m_AutoFullScaleMaximumNumberOfDefects; } set { SetValue(ref m_AutoFullScaleMaximumNumberOfDefects, value); } }
        public double UserPreferredRepeatWidthInScreenPixel { get { return m_UserPreferredRepeatWidthInScreenPixel; } set { SetValue(ref m_UserPreferredRepeatWidthInScreenPixel, value); } }
        public int FlushIntervalSeconds { get { return m_FlushIntervalSeconds; } set { SetValue(ref m_FlushIntervalSeconds, value); } }
        public bool ShowCameraErrors { get { return m_ShowCameraErrors; } set { SetValue(ref m_ShowCameraErrors, value); } }

        /// <summary>
        /// Only the ARGB field reaches the settings file. The setter converts first, so SetValue
        /// works on the stored number rather than on the Color.
        /// </summary>
        [XmlIgnore]
        public Color AcceptedDefectColor
        {
            get { return QLinkRewinderConfiguration.FromArgb(m_AcceptedDefectColor); }
            set { SetValue(ref m_AcceptedDefectColor, QLinkRewinderConfiguration.ToArgb(value)); }
        }

        [XmlIgnore]
        public Color SmallDefectColor
        {
            get { return QLinkRewinderConfiguration.FromArgb(m_SmallDefectColor); }
            set { SetValue(ref m_SmallDefectColor, QLinkRewinderConfiguration.ToArgb(value)); }
        }

        [XmlIgnore]
        public Color MediumDefectColor
        {
            get { return QLinkRewinderConfiguration.FromArgb(m_MediumDefectColor); }
            set { SetValue(ref m_MediumDefectColor, QLinkRewinderConfiguration.ToArgb(value)); }
        }

        [XmlIgnore]
        public Color LargeDefectColor
        {
            get { return QLinkRewinderConfiguration.FromArgb(m_LargeDefectColor); }
            set { SetValue(ref m_LargeDefectColor, QLinkRewinderConfiguration.ToArgb(value)); }
        }

        /// <summary>
        /// Delegates to the RestoreColorsEx extension on this instance.
        /// </summary>
        public void RestoreColors()
        {
            this.RestoreColorsEx();
        }

        public void Assign(object other)
        {
            // Null and other types are ignored.
            if (other is QLinkEditorRollMapConfiguration source)
            {
                RollmapDirection = source.RollmapDirection;
                AutoFullScaleEnabledOnStartUp = source.AutoFullScaleEnabledOnStartUp;
                AutoFullScaleMaximumNumberOfDefects = source.AutoFullScaleMaximumNumberOfDefects;
                UserPreferredRepeatWidthInScreenPixel = source.UserPreferredRepeatWidthInScreenPixel;
                FlushIntervalSeconds = source.FlushIntervalSeconds;
                ShowCameraErrors = source.ShowCameraErrors;
                // Colours pass through the Color properties, so each is converted from the
                // source's number to a Color and back to a number.
                AcceptedDefectColor = source.AcceptedDefectColor;
                SmallDefectColor = source.SmallDefectColor;
                MediumDefectColor = source.MediumDefectColor;
                LargeDefectColor = source.LargeDefectColor;
            }
        }
    }
}
