using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;

namespace Brilato.Core.SystemSettings
{
    /// <summary>
    /// The zoom tool on a lane, kept with the system.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class LaneZoomToolConfiguration : ISettings, ILaneZoomToolConfiguration
    {
        public SettingsType[] Type => new[] { SettingsType.LaneZoomTool };

        public Settingsgroup Settingsgroup => Settingsgroup.UserInterface;

        public string Name => "LaneZoomTool";

        /// <summary>
        /// Image pixels the tool shows when it opens.
        /// </summary>
        public int InitialZoomSizeInPixel { get; set; } = 100;

        /// <summary>
        /// Screen pixels of the tool window.
        /// </summary>
        public int WindowSize { get; set; } = 300;

        public double LaneSeparatorOpacity { get; set; } = 0.5;

        /// <summary>
        /// Copies the values of another LaneZoomToolConfiguration; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is LaneZoomToolConfiguration source)
            {
                InitialZoomSizeInPixel = source.InitialZoomSizeInPixel;
                WindowSize = source.WindowSize;
                LaneSeparatorOpacity = source.LaneSeparatorOpacity;
            }
        }
    }
}
