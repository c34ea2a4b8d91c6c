using System;

namespace TubeHardware
{
    /// <summary>
    /// The stepper motor that moves the traversing camera across the web.
    /// </summary>
    public interface nqIStepperMotor
    {
        /// <summary>
        /// Travel of one motor step.
        /// </summary>
        double ResolutionInMM { get; set; }

        /// <summary>
        /// Steps from one end of the traverse to the other.
        /// </summary>
        int FullDistanceInSteps { get; set; }

        /// <summary>
        /// Connects to the motor driver; throws when it does not answer.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Stops the motor and lets the driver go.
        /// </summary>
        void Uninitialize();

        /// <summary>
        /// Stall detection of one direction: run/hold current, max/min speed, acceleration,
        /// absolute/difference thresholds, and the flags byte, each nibble pair packed high first.
        /// </summary>
        void SetStallDetectionParams(bool reverse, byte currents, byte velocities, byte acceleration, byte thresholds, byte flags);

        /// <summary>
        /// Movement of one direction: run/hold current, max/min speed, ramp shape and flags, and
        /// acceleration.
        /// </summary>
        void SetMotorMovementParams(bool reverse, byte currents, byte velocities, byte shapeAndFlags, byte acceleration);

        /// <summary>
        /// Finds both ends of the traverse by driving into them until the motor stalls, with at
        /// most tries attempts. positionChanged gets the position in mm, whether the drive has
        /// ended, and the attempt (from 1).
        /// </summary>
        nqStepperMotorCalibrateResult WaitForCalibrate(int tries, Action<double, bool, int> positionChanged);
    }
}
