/*
 * Stall settings, also paired forward and reverse: AbsThr, DelThr and FS2StallEN, plus the six
 * settings of nqIMotorParameters under the same names. These are declared again rather than
 * inherited, so nothing here ties them to the motor set's values.
 */
namespace TubeHardware.StepperMotor.Parameters
{
    public interface nqIStallParameters
    {
        int AbsThr_Forward { get; set; }
        int AbsThr_Reverse { get; set; }
        int DelThr_Forward { get; set; }
        int DelThr_Reverse { get; set; }
        int FS2StallEN_Forward { get; set; }
        int FS2StallEN_Reverse { get; set; }
        int Ihold_Forward { get; set; }
        int Ihold_Reverse { get; set; }
        int Irun_Forward { get; set; }
        int Irun_Reverse { get; set; }
        int Vmax_Forward { get; set; }
        int Vmax_Reverse { get; set; }
        int Vmin_Forward { get; set; }
        int Vmin_Reverse { get; set; }
        int Acc_Forward { get; set; }
        int Acc_Reverse { get; set; }
        int AccShape_Forward { get; set; }
        int AccShape_Reverse { get; set; }
    }
}
