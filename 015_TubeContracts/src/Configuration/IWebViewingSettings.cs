using System.ComponentModel;

namespace TubeContracts.Configuration
{
    /// <summary>
    /// The way the web is viewed (SettingsType.WebViewing): the chosen way by its key ("NORMAL",
    /// or "ALT1" for the web running the other way where that is allowed) and the image
    /// orientation it gives. Changes are announced through PropertyChanged.
    /// </summary>
    public interface IWebViewingSettings : INotifyPropertyChanged
    {
        string SelectedSettingsKey { get; set; }

        /// <summary>
        /// The operator may switch to the alternative way "ALT1".
        /// </summary>
        bool AllowAlt1WebViewing { get; set; }

        bool MirrorLeftRight { get; set; }

        bool MirrorUpDown { get; set; }

        bool RotateLiveImage { get; set; }

        /// <summary>
        /// The encoder direction and the traversing camera's mirroring of the way in use.
        /// </summary>
        bool InvertEncoderDirection { get; set; }
        bool TraversingCameraMirrorLeftRight { get; set; }
        bool TraversingCameraMirrorUpDown { get; set; }

        /// <summary>
        /// The way of that key ("NORMAL", "ALT1"); null when the job has none.
        /// </summary>
        IWebViewingSetting GetSettings(string key);
    }
}
