/*
 * Read-only registration zone zoom values; the zone is a WPF Rect in image pixels.
 */
using System.Windows;

namespace TubeContracts.Configuration
{
    public interface IRegistrationZoneZoomToolConfiguration
    {
        int ZoneToBorderDistanceInImagePixel { get; }
        int WindowSize { get; }
        Rect RegistrationZoneInImagePixel { get; }
    }
}
