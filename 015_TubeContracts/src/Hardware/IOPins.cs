/*
 * Output pins of the IO controller as uint flags. Each pin has one bit, from DefectIO at bit 0 to
 * LaneOut10 at bit 25, so masks combine with |.
 */
using System;

namespace TubeContracts.Hardware
{
    [Flags]
    public enum IOPins : uint
    {
        DefectIO = 1,
        SlowDown = 2,
        FinalStop = 4,
        InvertEncoderDirection = 8,
        InspectionActive = 16,
        GlobalTriggerDisable = 32,
        /// <summary>
        /// Illumination continues at bit 6, value 64, right after GlobalTriggerDisable at 32.
        /// </summary>
        Illumination = 1u << 6,
        TraversingCamera = 1u << 7,
        LineDistanceCorrection = 1u << 8,
        SpindleReady = 1u << 9,
        StrobeEnable = 1u << 10,
        StrobeEnableAlgo = 1u << 11,
        Q1 = 1u << 12,
        Q2 = 1u << 13,
        Q3 = 1u << 14,
        Q4 = 1u << 15,
        LaneOut1 = 1u << 16,
        LaneOut2 = 1u << 17,
        LaneOut3 = 1u << 18,
        LaneOut4 = 1u << 19,
        LaneOut5 = 1u << 20,
        LaneOut6 = 1u << 21,
        LaneOut7 = 1u << 22,
        LaneOut8 = 1u << 23,
        LaneOut9 = 1u << 24,
        LaneOut10 = 1u << 25,

        // Other names the callers use for the pins above.
        Defect = DefectIO,
        IOLampOutDefectFound = DefectIO,
        INSPECTION_ON = InspectionActive,
        IOLampOutInspectionIsActive = InspectionActive,
        EncoderDirection = InvertEncoderDirection,
        EncoderPhase = InvertEncoderDirection,
        GlobalTrigger = GlobalTriggerDisable,
        Lane1_3 = Q1,
        Lane2_7 = Q2,
        Lane3_6 = Q3,
        Lane4_5 = Q4,
        /// <summary>
        /// Lanes covers Q1 to Q4, bits 12 to 15, which is 0xF000 or 61440, so a single mask
        /// switches all four at once.
        /// </summary>
        Lanes = Q1 | Q2 | Q3 | Q4
    }
}
