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

        /// <summary>
        /// Raised when the operator accepted the edited settings of the enhanced inspection.
        /// </summary>
        event Action AdvancedDefectInspectionSettingsAccepted;

        /// <summary>
        /// Raises EnhancedZoneTypeChanged.
        /// </summary>
        void FireSettingsChanged();

        /// <summary>
        /// Shows the settings of the enhanced inspection switched on, owned by the window of
        /// ownerHandle.
        /// </summary>
        void ShowSettingsWindow(IntPtr ownerHandle);
    }
}
