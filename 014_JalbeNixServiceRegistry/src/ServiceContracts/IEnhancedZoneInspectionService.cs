using System;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    /// <summary>
    /// The enhanced inspection of secondary zones (text or texture inspection).
    /// </summary>
    public interface IEnhancedZoneInspectionService
    {
        /// <summary>
        /// Raised when the text or the texture inspection is switched on or off, so secondary
        /// rectangles change between plain zones and enhanced inspection zones.
        /// </summary>
        event Action EnhancedZoneTypeChanged;
    }
}
