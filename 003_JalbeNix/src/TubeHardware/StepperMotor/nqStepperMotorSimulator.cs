using System;
using System.Threading;

namespace TubeHardware
{
    /// <summary>
    /// A simulated traversing camera motor: it moves at the maximum speed of its movement
    /// parameters, in simulated time that runs TimeScale times faster, and stalls at the ends of
    /// the traverse, where its stall detection (when enabled) tells a calibration it got there.
    /// </summary>
    public class nqStepperMotorSimulator : nqIStepperMotor
    {
        private const int TimeScale = 20;

        /// <summary>
        /// Bit of the stall flags byte that enables the stall detection.
        /// </summary>
        private const byte StallDetectionEnabled = 0x20;

        private int position;
        private int stepsPerSecondForward = 1000, stepsPerSecondReverse = 1000;
        private bool stallDetectionForward = true, stallDetectionReverse = true;

        /// <summary>
        /// Not used by the simulation; a real motor is reached through this camera.
        /// </summary>
        public nqEye CameraProvidingI2C { get; set; }

        public double ResolutionInMM { get; set; }

        public int FullDistanceInSteps { get; set; }

        public bool IsInitialized { get; private set; }

        public void Initialize()
        {
            IsInitialized = true;
        }

        public void Uninitialize()
        {
            IsInitialized = false;
        }

        public void SetStallDetectionParams(bool reverse, byte currents, byte velocities, byte acceleration, byte thresholds, byte flags)
        {
            bool enabled = (flags & StallDetectionEnabled) != 0;
            if (reverse)
            {
                stallDetectionReverse = enabled;
            }
            else
            {
                stallDetectionForward = enabled;
            }
        }

        public void SetMotorMovementParams(bool reverse, byte currents, byte velocities, byte shapeAndFlags, byte acceleration)
        {
            // The high nibble of the velocity byte is the maximum speed, in 100 steps/s.
            int stepsPerSecond = Math.Max(1, (velocities >> 4) * 100);
            if (reverse)
            {
                stepsPerSecondReverse = stepsPerSecond;
            }
            else
            {
                stepsPerSecondForward = stepsPerSecond;
            }
        }

        public nqStepperMotorCalibrateResult WaitForCalibrate(int tries, Action<double, bool, int> positionChanged)
        {
            var result = new nqStepperMotorCalibrateResult();
            for (int attempt = 1; attempt <= tries && !result.IsOk; attempt++)
            {
                positionChanged?.Invoke(position * ResolutionInMM, false, attempt);
                result.stallMaxPositionFound = Drive(FullDistanceInSteps * 2) && stallDetectionForward;
                positionChanged?.Invoke(position * ResolutionInMM, false, attempt);
                result.stallMinPositionFound = Drive(-FullDistanceInSteps * 2) && stallDetectionReverse;
                positionChanged?.Invoke(position * ResolutionInMM, true, attempt);
            }

            return result;
        }

        /// <summary>
        /// Moves towards target; true when the motor ran into an end of the traverse on the way.
        /// </summary>
        private bool Drive(int target)
        {
            int end = Math.Max(0, Math.Min(FullDistanceInSteps, target));
            int speed = target > position ? stepsPerSecondForward : stepsPerSecondReverse;
            Thread.Sleep((int)(Math.Abs(end - position) * 1000L / speed / TimeScale));
            position = end;
            return end != target;
        }
    }
}
