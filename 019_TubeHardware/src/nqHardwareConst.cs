using System;
using TubeLog;
using TubeSystem;

namespace TubeHardware
{
    /// <summary>
    /// Hardware constants.
    /// </summary>
    public static class nqHardwareConst
    {
        /// <summary>
        /// Upper bound on calibration attempts before the attempt is abandoned; the loop using it
        /// must count from the first try, so 3 means at most three tries, not one plus three
        /// retries.
        /// </summary>
        public const int TryCalibrationCounter = 3;

        /// <summary>
        /// Hardware trigger it is 2^12 + 1 = 4097 while NQ_INIT is '0', period: between images
        /// </summary>
        public const int HardwareTrigger = (1 << 12) + 1;

        /// <summary>
        /// Stripe camera model for simulation mode
        /// </summary>
        public const string StripeCameraModelForSimulationMode = "UI124xLE-C";
        /// <summary>
        /// Width of stripe on stripe camera for simulation mode
        /// </summary>
        public const int StripeWidthPerCameraForSimulationMode = 1280;
        /// <summary>
        /// Camera sensor height of stripe cameras for simulation mode
        /// </summary>
        public const int CameraSensorHeightOfStripeCamerasForSimulationMode = 1024;

        /// <summary>
        /// Traversing camera model for simulation mode
        /// </summary>
        public const string TraversingCameraModelForSimulationMode = "UI124xLE-C";
        /// <summary>
        /// Width of image on traversing camera for simulation mode
        /// </summary>
        public const int TraversingCameraImageWidthForSimulationMode = 1280;
        /// <summary>
        /// Height of image on traversing camera for simulation mode
        /// </summary>
        public const int TraversingCameraImageHeightForSimulationMode = 1024;

        /// <summary>
        /// Camera trigger timeout
        /// </summary>
        public const uint TriggerTimeout = 429496729u;
        /// <summary>
        /// Timeout default value for thread join.
        /// </summary>
        public const int DefaultThreadJoinTimeout = 5000;
        /// <summary>
        /// Missed trigger detection needs lockupment if head movement "forward" less than
        /// this limit.
        /// </summary>
        public const double MinSpeedMissedTriggerDetect_m_per_sec = 5d / 6;
        /// <summary>
        /// Master camera = camera 1
        /// </summary>
        public const int MasterCameraID = 1;
        /// <summary>
        /// Master camera = camera 1 minus 1 = 0
        /// </summary>
        public const int MasterCameraIDMinus1 = 0;
        /// <summary>
        /// Prevent-Value for reseting minimal counter of triggers
        /// </summary>
        public const long TriggersSinceLastMachineStopCounterResetPreventValue = 
            5;
        /// <summary>
        /// Skip id's for timing measure of missed triggers after first trigger
        /// </summary>
        public const int SkipIdsTimingMeasureForMissedTriggerAfterStart = 
            3;
        /// <summary>
        /// Bound for emergency missed triggers
        /// </summary>
        public const int MissedTriggerAsEmergencyError = 1;
        /// <summary>
        /// Bound for emergency missed triggers: min anable bound
        /// </summary>
        public const int MinMissedTriggerAsEmergencyError = 1;
        /// <summary>
        /// Bound for emergency missed triggers: max anable bound
        /// </summary>
        public const int MaxMissedTriggerAsEmergencyError = 4;

        /// <summary>
        /// Number of data bits in IOExpander of camera4: 
        /// ET46:
        /// bit(12): SYNC2 - запуск стробоскопа сканирующего потока для MS_DP > 170pix
        /// bit(11): запуск стробоскопа сканирующего потока для MS_DP > 160pix
        /// bit(10): запуск стробоскопа сканирующего потока для MS_DP > 150pix
        /// bit( 9): запуск стробоскопа сканирующего потока для MS_DP > 140pix
        /// bit( 8): запуск стробоскопа сканирующего потока для MS_DP > 130pix
        /// bit( 7): запуск стробоскопа сканирующего потока для MS_DP > 120pix
        /// bit( 6): запуск стробоскопа сканирующего потока для MS_DP > 110pix
        /// bit( 5): запуск стробоскопа сканирующего потока для MS_DP > 100pix
        /// bit( 4): запуск стробоскопа сканирующего потока для MS_DP > 90 pix
        /// bit( 3): запуск стробоскопа сканирующего потока для MS_DP > 80 pix
        /// bit( 2): запуск стробоскопа сканирующего потока для MS_DP > 70 pix
        /// bit( 1): запуск стробоскопа сканирующего потока для MS_DP > 60 pix
        /// bit( 0): запуск стробоскопа сканирующего потока для MS_DP > 50 pix
        /// </summary>
        public const int IOExpanderOfCamera4NumberOfDataBits = 13;

        /// <summary>
        /// Max value for number of hardware encoder impulses for full resolution mode
        /// </summary>
        public const int MaxHardwareEncoderImpulsesFullResolutionMode = (1 << 13) - 1;
        /// <summary>
        /// Verification pattern in ushort valid data
        /// </summary>
        internal const ushort InstructionValidationPattern = 0xE000;
        /// <summary>
        /// Clock bit in instruction (High Byte)
        /// </summary>
        internal const ushort InstructionFlagClockSignal = 0x8000;
        /// <summary>
        /// TraversingCameraDistanceBetweenImages instruction: it is number of encoder pulses between images
        /// </summary>
        public const ushort InstructionFlag_TraversingCameraDistanceBetweenImages = 0 << 13;
        /// <summary>
        /// TraversingCameraTriggerOffset instruction: it is count of one bit in IOExpander of inspection camera 4
        /// </summary>
        public const ushort InstructionFlag_TraversingCameraTriggerOffset = 1 << 13;
        /// <summary>
        /// TraversingCameraSpecialModes (inbde mark <b>SpecialModes</b>: SAMPLE or SCANNING) instruction: set ton on/off special mode
        /// </summary>
        public const ushort InstructionFlag_SpecialModes = 2 << 13;

        /// <summary>
        /// Delay time for reconnect if IO error in time > ReconnectTimeout_ms
        /// </summary>
        public const int ReconnectTimeout_ms = 20 * 1000;
    }
}
