using System;
using System.Threading.Tasks;

namespace TubeHardware
{
    public static class nqStepperMotorExtensions
    {
        /// <summary>
        /// WaitForCalibrate, in the background (inBackground) or before it returns; the windows
        /// call it so while their thread goes on.
        /// </summary>
        public static Task<nqStepperMotorCalibrateResult> CalibrateAsync(this nqIStepperMotor motor, bool inBackground, int tries, Action<double, bool, int> positionChanged)
        {
            return inBackground
                ? Task.Run(() => motor.WaitForCalibrate(tries, positionChanged))
                : Task.FromResult(motor.WaitForCalibrate(tries, positionChanged));
        }
    }
}
