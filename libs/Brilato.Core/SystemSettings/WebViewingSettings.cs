using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;

namespace Brilato.Core.SystemSettings
{
    /// <summary>
    /// The way the web is viewed, kept with the job. The ways themselves are those of the job's
    /// settings (GD.Settings.mWebViewingSettings); choosing one copies its mirroring and rotation
    /// into GD.Settings, where the cameras and the image processing read them.
    /// </summary>
    [StoreIn(StoreIn.Job)]
    public class WebViewingSettings : ObservableSettings, ISettings, IWebViewingSettings
    {
        /// <summary>
        /// Key of the alternative way: the web running the other way.
        /// </summary>
        public const string Alternative = "ALT1";

        private string m_SelectedSettingsKey = nqWebViewingSettings.Normal;
        private bool m_AllowAlt1WebViewing;

        public SettingsType[] Type => new[] { SettingsType.WebViewing };

        public Settingsgroup Settingsgroup => Settingsgroup.Inspection;

        public string Name => "WebViewing";

        /// <summary>
        /// Only a way the job knows can be chosen, ALT1 only while it is allowed; another key
        /// leaves the choice as it is.
        /// </summary>
        public string SelectedSettingsKey
        {
            get { return m_SelectedSettingsKey; }
            set
            {
                string key = value?.ToUpperInvariant();
                if (key == Alternative && !AllowAlt1WebViewing)
                {
                    return;
                }
                if (key == null || !Ways.TryGetValue(key, out nqWebViewingSetting way))
                {
                    return;
                }
                Apply(way);
                SetValue(ref m_SelectedSettingsKey, key);
            }
        }

        /// <summary>
        /// Allowing it makes sure the job has the alternative way (the normal way turned by 180
        /// degrees unless it is set otherwise); forbidding it goes back to the normal way.
        /// </summary>
        public bool AllowAlt1WebViewing
        {
            get { return m_AllowAlt1WebViewing; }
            set
            {
                if (!SetValue(ref m_AllowAlt1WebViewing, value))
                {
                    return;
                }
                if (value && !Ways.ContainsKey(Alternative))
                {
                    nqWebViewingSetting normal = Ways[nqWebViewingSettings.Normal];
                    Ways.Add(Alternative, new nqWebViewingSetting
                    {
                        MirrorLeftRight = normal.MirrorLeftRight,
                        MirrorUpDown = normal.MirrorUpDown,
                        RotateLiveImage = !normal.RotateLiveImage,
                        InvertEncoderDirection = normal.InvertEncoderDirection
                    });
                }
                if (!value && m_SelectedSettingsKey == Alternative)
                {
                    SelectedSettingsKey = nqWebViewingSettings.Normal;
                }
            }
        }

        /// <summary>
        /// The mirroring and rotation in use (GD.Settings); setting one changes the way in use
        /// too.
        /// </summary>
        public bool MirrorLeftRight
        {
            get { return GD.Settings.MirrorLeftRight; }
            set { Current.MirrorLeftRight = value; Apply(Current); }
        }

        public bool MirrorUpDown
        {
            get { return GD.Settings.MirrorUpDown; }
            set { Current.MirrorUpDown = value; Apply(Current); }
        }

        public bool RotateLiveImage
        {
            get { return GD.Settings.RotateLiveImage; }
            set { Current.RotateLiveImage = value; Apply(Current); }
        }

        public bool InvertEncoderDirection
        {
            get { return Current.InvertEncoderDirection; }
            set { if (Current.InvertEncoderDirection != value) { Current.InvertEncoderDirection = value; NotifyPropertyChange(); } }
        }

        public bool TraversingCameraMirrorLeftRight
        {
            get { return Current.TraversingCameraMirrorLeftRight; }
            set { if (Current.TraversingCameraMirrorLeftRight != value) { Current.TraversingCameraMirrorLeftRight = value; NotifyPropertyChange(); } }
        }

        public bool TraversingCameraMirrorUpDown
        {
            get { return Current.TraversingCameraMirrorUpDown; }
            set { if (Current.TraversingCameraMirrorUpDown != value) { Current.TraversingCameraMirrorUpDown = value; NotifyPropertyChange(); } }
        }

        public IWebViewingSetting GetSettings(string key)
        {
            return key != null && Ways.TryGetValue(key.ToUpperInvariant(), out nqWebViewingSetting way) ? way : null;
        }

        /// <summary>
        /// The way in use; the normal way is made when the job has none.
        /// </summary>
        private nqWebViewingSetting Current
        {
            get
            {
                if (!Ways.TryGetValue(m_SelectedSettingsKey, out nqWebViewingSetting way))
                {
                    way = new nqWebViewingSetting();
                    Ways[m_SelectedSettingsKey] = way;
                }
                return way;
            }
        }

        /// <summary>
        /// Copies the choice of another WebViewingSettings and applies its way; anything else is
        /// ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is WebViewingSettings source)
            {
                AllowAlt1WebViewing = source.AllowAlt1WebViewing;
                SelectedSettingsKey = source.SelectedSettingsKey;
            }
        }

        private static nqWebViewingSettings Ways
        {
            get
            {
                if (GD.Settings.mWebViewingSettings == null)
                {
                    GD.Settings.mWebViewingSettings = new nqWebViewingSettings();
                }
                return GD.Settings.mWebViewingSettings;
            }
        }

        private void Apply(nqWebViewingSetting way)
        {
            bool leftRight = GD.Settings.MirrorLeftRight != way.MirrorLeftRight;
            bool upDown = GD.Settings.MirrorUpDown != way.MirrorUpDown;
            bool rotate = GD.Settings.RotateLiveImage != way.RotateLiveImage;
            GD.Settings.MirrorLeftRight = way.MirrorLeftRight;
            GD.Settings.MirrorUpDown = way.MirrorUpDown;
            GD.Settings.RotateLiveImage = way.RotateLiveImage;
            if (leftRight) NotifyPropertyChange(nameof(MirrorLeftRight));
            if (upDown) NotifyPropertyChange(nameof(MirrorUpDown));
            if (rotate) NotifyPropertyChange(nameof(RotateLiveImage));
        }
    }
}
