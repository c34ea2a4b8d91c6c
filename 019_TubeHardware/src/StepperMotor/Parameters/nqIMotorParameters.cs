namespace TubeHardware.StepperMotor.Parameters
{
    /// <summary>
    /// StepperMotor driver parameters interface. 
    /// </summary>
    public interface nqIMotorParameters
    {
        /// <summary>
        /// Hold current in percents.
        /// </summary>
        int Ihold_Forward { get; set; }
        /// <summary>
        /// Hold current in percents.
        /// </summary>
        int Ihold_Reverse { get; set; }
        /// <summary>
        /// Run current in percents.
        /// </summary>
        int Irun_Forward { get; set; }
        /// <summary>
        /// Run current in percents.
        /// </summary>
        int Irun_Reverse { get; set; }
        /// <summary>
        /// Max speed of motor moving in steps per second.
        /// </summary>
        int Vmax_Forward { get; set; }
        /// <summary>
        /// Max speed of motor moving in steps per second.
        /// </summary>
        int Vmax_Reverse { get; set; }
        /// <summary>
        /// Start and stop speed of the ramp in steps per second.
        /// </summary>
        int Vmin_Forward { get; set; }
        /// <summary>
        /// Start and stop speed of the ramp in steps per second.
        /// </summary>
        int Vmin_Reverse { get; set; }
        /// <summary>
        /// Acceleration of the ramp in steps per second per second.
        /// </summary>
        int Acc_Forward { get; set; }
        /// <summary>
        /// Acceleration of the ramp in steps per second per second.
        /// </summary>
        int Acc_Reverse { get; set; }
        /// <summary>
        /// Acceleration shape during S-ramp <i>(V shape = 0; S-shape = 1)</i> 
        /// </summary>
        int AccShape_Forward { get; set; }
        /// <summary>
        /// Acceleration shape during S-ramp <i>(V shape = 0; S-shape = 1)</i> 
        /// </summary>
        int AccShape_Reverse { get; set; }
    }
    /// <summary>
    /// StepperMotor sgTairDriver's detector parameters interface. 
    /// </summary>
    public interface nqIStallParameters
    {
        /// <summary>
        /// Absolute SG-threshold. 
        /// </summary>
        int AbsThr_Forward { get; set; }
        /// <summary>
        /// Absolute SG-threshold. 
        /// </summary>
        int AbsThr_Reverse { get; set; }
        /// <summary>
        /// Difference SG-threshold. 
        /// </summary>
        int DelThr_Forward { get; set; }
        /// <summary>
        /// Difference SG-threshold. 
        /// </summary>
        int DelThr_Reverse { get; set; }
        /// <summary>
        /// Flags for disabling/enabling StallGuard function. 
        /// <para>If set, then motor stop after StallGuard result depending on the "StopOnStall" flag. </para>
        /// </summary>
        int FS2StallEN_Forward { get; set; }
        /// <summary>
        /// Flags for disabling/enabling StallGuard function. 
        /// <para>If set, then motor stop after StallGuard result depending on the "StopOnStall" flag. </para>
        /// </summary>
        int FS2StallEN_Reverse { get; set; }
        /// <summary>
        /// Hold current in percents.
        /// </summary>
        int Ihold_Forward { get; set; }
        /// <summary>
        /// Hold current in percents.
        /// </summary>
        int Ihold_Reverse { get; set; }
        /// <summary>
        /// Run current in percents.
        /// </summary>
        int Irun_Forward { get; set; }
        /// <summary>
        /// Run current in percents.
        /// </summary>
        int Irun_Reverse { get; set; }
        /// <summary>
        /// Max speed of motor moving in steps per second.
        /// </summary>
        int Vmax_Forward { get; set; }
        /// <summary>
        /// Max speed of motor moving in steps per second.
        /// </summary>
        int Vmax_Reverse { get; set; }
        /// <summary>
        /// Start and stop speed of the ramp in steps per second.
        /// </summary>
        int Vmin_Forward { get; set; }
        /// <summary>
        /// Start and stop speed of the ramp in steps per second.
        /// </summary>
        int Vmin_Reverse { get; set; }
        /// <summary>
        /// Acceleration of the ramp in steps per second per second.
        /// </summary>
        int Acc_Forward { get; set; }
        /// <summary>
        /// Acceleration of the ramp in steps per second per second.
        /// </summary>
        int Acc_Reverse { get; set; }
        /// <summary>
        /// Acceleration shape during S-ramp <i>(V shape = 0; S-shape = 1)</i> 
        /// </summary>
        int AccShape_Forward { get; set; }
        /// <summary>
        /// Acceleration shape during S-ramp <i>(V shape = 0; S-shape = 1)</i> 
        /// </summary>
        int AccShape_Reverse { get; set; }
    }
    /// <summary>
    /// StepperMotor driver common parameters interface. 
    /// </summary>
    public interface nqIStepperMotorParameters
    {
        /// <summary>
        /// Length of traverse in mm
        /// </summary>
        double LengthOfTraverse_mm { get; }
        /// <summary>
        /// StepperMotor driver motor parameters interface. 
        /// </summary>
        nqIMotorParameters MotorParameters { get; }
        /// <summary>
        /// Safety distance in steps to limit-switches for moving.
        /// </summary>
        int SafetyDistanceFromLimitsInSteps { get; set; }
        /// <summary>
        /// Traverse resolution in mm.
        /// </summary>
        double TraverseResolution_mm { get; set; }
        /// <summary>
        /// Max position of grab x-axis in mm
        /// </summary>
        short MaxPositionX { get; set; }
        /// <summary>
        /// StepperMotor sgTairDriver's detector parameters interface.
        /// </summary>
        nqIStallParameters StallParameters { get; }
    }
}
