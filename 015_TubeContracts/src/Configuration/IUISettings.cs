using System.ComponentModel;

namespace TubeContracts.Configuration
{
    /// <summary>
    /// Settings of the operator interface (SettingsType.UI): the code that guards the inspection
    /// settings, whether the main window may be moved, and the colour of the zoom rectangle on the
    /// reference image.
    /// </summary>
    public interface IUISettings : INotifyPropertyChanged
    {
        /// <summary>
        /// Code asked before an inspection setting changes; none (empty) asks nothing.
        /// </summary>
        string SettingsDlgCode { get; }

        /// <summary>
        /// True: the code is asked again after the window was hidden.
        /// </summary>
        bool AdvancedPermissions { get; }

        /// <summary>
        /// True: the main window is a movable window of 1024 x 768, and the tool windows open as
        /// dialogs of that size at its place.
        /// </summary>
        bool MovableMainWindow { get; }

        /// <summary>
        /// Name of the colour (System.Drawing.Color.FromName) of the zoom rectangle drawn on the
        /// reference image.
        /// </summary>
        string ZoomRectangleColorName { get; set; }

        /// <summary>
        /// The settings window shows the limits of the coarse registration.
        /// </summary>
        bool ShowCoarseRegistrationSettings { get; set; }
    }
}
