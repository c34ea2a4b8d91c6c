namespace TubeHardware
{
    /// <summary>
    /// Hardware constants and bus instruction codes.
    /// </summary>
    public static class nqHardwareConst
    {
        /// <summary>
        /// Number of calibration attempts.
        /// </summary>
        public const int TryCalibrationCounter = 3;

        /// <summary>
        /// Trigger mode value passed to the camera for hardware triggering.
        /// </summary>
        public const int HardwareTrigger = 0x1001; //very important: delivers external trigger and skips internal frame time delay

        /// <summary>
        /// Camera model and sizes used when running in simulation mode.
        /// </summary>
        public const string StripeCameraModelForSimulationMode = "UI124xLE-C";

        public const int StripeWidthPerCameraForSimulationMode = 1280;

        public const int CameraSensorHeightOfStripeCamerasForSimulationMode = 1024;

        public const string TraversingCameraModelForSimulationMode = "UI124xLE-C";

        public const int TraversingCameraImageWidthForSimulationMode = 1280;

        public const int TraversingCameraImageHeightForSimulationMode = 1024;

        /// <summary>
        /// Divided by 10 because the trigger timeout is given in 10 ms units; the result is the
        /// largest value whose 10 ms count still fits in a uint.
        /// </summary>
        public const uint TriggerTimeout = 0xFFFFFFFF / 10;

        /// <summary>
        /// Milliseconds to wait for a thread to finish.
        /// </summary>
        public const int DefaultThreadJoinTimeout = 5000;

        /// <summary>
        /// This equals 50 m/min; below this speed missed triggers are not detected.
        /// </summary>
        public const double MinSpeedMissedTriggerDetect_m_per_sec = 0.8333333333333334; // [m/s]

        #region Internal I2C commands

        /// <summary>
        /// The master camera ID is 1, and the Minus1 constant gives its zero based index.
        /// </summary>
        public const int MasterCameraID = 1;
        public const int MasterCameraIDMinus1 = MasterCameraID - 1;

        /// <summary>
        /// Used internally to prevent errors through to many TriggersSinceLastMachineStop-Counter resets
        /// from Client(s) or Camera-Server internally
        /// </summary>
        public const long TriggersSinceLastMachineStopCounterResetPreventValue = 5;

        /// <summary>
        /// Skip the ids timings to avoid false missed trigger warnings, because at the start of the machine we must not
        /// use the timings until a stable speed is established and so on.
        /// </summary>
        public const int SkipIdsTimingMeasureForMissedTriggerAfterStart = 3;
        #endregion
        #region Emergency Stops
        /// <summary>
        ///     1 Missed trigger -> MissedTriggerAsEmergencyError parameter is set to 1
        /// </summary>
        public const int MissedTriggerAsEmergencyError = 1;
        #endregion

        #region Value Limits
        /// <summary>
        ///     MissedTriggerAsEmergencyError can be set between 1 = Minimum Safety to 4 = Maximum Safety (could be not very useful in inspection, normally set by collector)
        /// </summary>
        public const int MinMissedTriggerAsEmergencyError = 1;
        /// <summary>
        /// Range is 1 to 4 for MissedTriggerAsEmergencyError.
        /// </summary>
        public const int MaxMissedTriggerAsEmergencyError = 4;
        #endregion

        #region Traversing Camera
        /// <summary>
        /// We support till 17 bits to get 40m lines at 2um pixel resolution but we currently use only 16 bits inlc sign, next bit is this one.
        /// </summary>
        public const int IOExpanderOfCamera4NumberOfDataBits = 13;

        /// <summary>
        /// Maximum possible hardware encoder impulses... maybe in future we have to cancel this to support the "High Resolution"-Mode
        /// </summary>
        public const int MaxHardwareEncoderImpulsesFullResolutionMode = 8191;

        /// <summary>
        /// Top three bits of an instruction word; the flags below use these bits while the lower 13
        /// bits carry the data.
        /// </summary>
        public const ushort InstructionValidationPattern  = 0xe000; // Bit 15, 14 and 13

        /// <summary>
        /// Bit 15 produces the clock for the instruction.
        /// </summary>
        public const ushort InstructionFlagClockSignal    = 0x8000; // Set 15. bit which generates the clock for the xk
        public const ushort InstructionFlag_TraversingCameraDistanceBetweenImages = 0x0000; // This is a physical distance not an overlap factor anymore
        /// <summary>
        /// Bit 13 selects the trigger offset; distance uses no flag bits.
        /// </summary>
        public const ushort InstructionFlag_TraversingCameraTriggerOffset         = 0x2000; // Generates a shot - independent from the encoder, so far we have never used that
        /// <summary>
        /// Bit 14 selects special modes.
        /// </summary>
        public const ushort InstructionFlag_SpecialModes  = 0x4000; // Red Filter / Binning

        #endregion

        /// <summary>
        /// Reconnect timeout is 20 seconds.
        /// </summary>
        public const int ReconnectTimeout_ms = 20000;
    }
}
