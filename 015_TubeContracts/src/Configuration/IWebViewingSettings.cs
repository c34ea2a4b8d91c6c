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

        bool MirrorLeftRight { get; }

        bool MirrorUpDown { get; }

        bool RotateLiveImage { get; }
    }
}
