namespace TubeContracts.Configuration.EagleView
{
    /// <summary>
    /// The part of the traversing camera's AOI its window shows (SettingsType.EagleViewViewWindow).
    /// </summary>
    public interface IViewWindow
    {
        /// <summary>
        /// How many times the shown part is smaller than the AOI; 1 shows all of it.
        /// </summary>
        double ViewVsAoiZoom { get; set; }

        /// <summary>
        /// True while a zoom is shown (ViewVsAoiZoom above 1).
        /// </summary>
        bool CanZoomOut { get; }

        /// <summary>
        /// The most images per second the window shows.
        /// </summary>
        int MaxFps { get; set; }
    }
}
