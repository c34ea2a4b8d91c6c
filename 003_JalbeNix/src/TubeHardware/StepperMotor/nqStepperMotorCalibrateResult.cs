namespace TubeHardware
{
    /// <summary>
    /// Outcome of a calibration: which ends of the traverse were found.
    /// </summary>
    public struct nqStepperMotorCalibrateResult
    {
        public bool stallMaxPositionFound;
        public bool stallMinPositionFound;

        public bool IsOk => stallMaxPositionFound && stallMinPositionFound;
    }
}
