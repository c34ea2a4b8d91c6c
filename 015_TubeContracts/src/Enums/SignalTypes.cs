/*
 * Flag values for signal kinds. QLinkDefect 9, QLinkWaste 17, QLinkWasteStart 49 and
 * QLinkWasteStop 81 each include the QLink bit 1, so HasFlag(QLink) is true for all four.
 */
using System;

namespace TubeContracts.Enums
{
    [Flags()]
    public enum SignalTypes
    {
        None = 0,
        QLink = 1,
        Inspection = 2,
        DistanceMonitoring = 4,
        QLinkDefect = 9,
        QLinkWaste = 17,
        QLinkWasteStart = 49,
        QLinkWasteStop = 81,
        TotalStop = 128,
        SystemReset = 256,
        NoWasteFilter = 512,
        Q1 = QLink,
        Qlink_Waste = QLinkWaste,
        Defect = Inspection,
        MeasurementResult_Defect = DistanceMonitoring,
    }
}
