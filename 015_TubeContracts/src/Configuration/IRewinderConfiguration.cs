/*
 * Rewinder configuration that extends the roll map colors contract with offsets, roll ticket
 * sources and switches for waste and sealing.
 */
using System.Collections.Generic;

namespace TubeContracts.Configuration
{
    public interface IRewinderConfiguration : IRollMapColorsConfiguration
    {
        bool LoadRollInverted { get; }
        int RetroSpectRatio { get; }
        List<IRollTicketSourceInfo> SourceInfos { get; }
        /// <summary>
        /// Each offset has a twin with a _lines suffix; any conversion between the two is left to
        /// the implementation.
        /// </summary>
        long WorkflowDefectOffset { get; }
        long WorkflowDefectOffset_lines { get; }
        long WorkflowToWasteOffset { get; }
        long WorkflowToWasteOffset_lines { get; }
        long SynchronizationOffset { get; }
        long SynchronizationOffset_lines { get; }
        double AdditionalSignalEnqueuingOffset { get; }
        bool ShowWastePosition { get; }
        bool SteadyWasteSignal { get; set; }
        bool CanSeal { get; set; }
        bool CreateAutoWasteSignals { get; set; }
    }
}
