/*
 * Detects waste from per-line data (processed lines, registration precision, histogram, repeat
 * height) and raises start, stop and threshold events.
 */
using System;
using JalbeNix.ServiceRegistry.Exceptions;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public interface IWasteRemovalDetection : IInitializableService
    {
        event Action<int, long> OnWasteStart;
        event Action<long> OnWasteStop;
        event Action<int> OnWasteThresholdMeasurement;

        bool Enabled { get; set; }
        bool InWaste { get; }
        bool IsReferenceBrightEnough { get; }
        void DetectWaste(long processedLines, double registrationPrecision, int[] histogram, int repeatHeight);
    }
}
