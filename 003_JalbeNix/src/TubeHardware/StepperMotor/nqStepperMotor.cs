using System;
using System.Diagnostics;
using System.Threading;
using NLog;
using TubeContracts.Configuration;

namespace TubeHardware
{
    /// <summary>
    /// The traversing camera's stepper motor driver, reached over the I2C bus of that camera.
    /// Each command is written as its command code (the register) with its data bytes; the status
    /// read back tells the position and whether the motor moves or has stalled.
    /// </summary>
    public class nqStepperMotor : nqIStepperMotor
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Bus address of the motor driver.
        /// </summary>
        private const byte DriverAddress = 0xC0;

        // Command codes of the motor driver.
        private const int GetFullStatus = 0x81;
        private const int HardStop = 0x85;
        private const int ResetPosition = 0x86;
        private const int SetMotorParam = 0x89;
        private const int SetPosition = 0x8B;
        private const int SetStallParam = 0x96;

        // Status bytes: 0 flags, 1 and 2 the actual position (high byte first).
        private const int StatusLength = 3;
        private const byte StatusMoving = 0x01;
        private const byte StatusStalled = 0x02;

        private const int PollInterval_ms = 20;

        private readonly IStepperMotorConfiguration configuration;
        private bool initialized;

        public nqStepperMotor(IStepperMotorConfiguration configuration)
        {
            this.configuration = configuration;
        }

        /// <summary>
        /// The camera whose I2C bus leads to the driver.
        /// </summary>
        public nqEye CameraProvidingI2C { get; set; }

        public double ResolutionInMM { get; set; }

        public int FullDistanceInSteps { get; set; }

        /// <summary>
        /// Speeds in steps per second taken from the movement parameters; they bound the time a
        /// drive may take.
        /// </summary>
        private int maxSpeedForward = 1, maxSpeedReverse = 1;

        public void Initialize()
        {
            if (CameraProvidingI2C == null)
            {
                throw new InvalidOperationException("The stepper motor has no camera to reach its driver through.");
            }

            ReadStatus(out _, out _);
            Send(HardStop);
            initialized = true;
        }

        public void Uninitialize()
        {
            if (!initialized)
            {
                return;
            }

            initialized = false;
            try
            {
                Send(HardStop);
            }
            catch (CameraOperationException ex)
            {
                log.Warn(ex, "The stepper motor could not be stopped.");
            }
        }

        public void SetStallDetectionParams(bool reverse, byte currents, byte velocities, byte acceleration, byte thresholds, byte flags)
        {
            Send(SetStallParam, reverse ? (byte)1 : (byte)0, currents, velocities, acceleration, thresholds, flags);
        }

        public void SetMotorMovementParams(bool reverse, byte currents, byte velocities, byte shapeAndFlags, byte acceleration)
        {
            // The high nibble of the velocity byte is the maximum speed, in 100 steps/s.
            int maxSpeed = Math.Max(1, (velocities >> 4) * 100);
            if (reverse)
            {
                maxSpeedReverse = maxSpeed;
            }
            else
            {
                maxSpeedForward = maxSpeed;
            }

            Send(SetMotorParam, reverse ? (byte)1 : (byte)0, currents, velocities, shapeAndFlags, acceleration);
        }

        public nqStepperMotorCalibrateResult WaitForCalibrate(int tries, Action<double, bool, int> positionChanged)
        {
            var result = new nqStepperMotorCalibrateResult();
            int margin = Math.Max(configuration?.SafetyDistanceFromLimitsInSteps ?? 0, FullDistanceInSteps / 10);
            for (int attempt = 1; attempt <= tries && !result.IsOk; attempt++)
            {
                positionChanged?.Invoke(PositionInMm(), false, attempt);
                try
                {
                    // Start from a known zero, then run past both ends until the motor stalls.
                    Send(ResetPosition);
                    result.stallMaxPositionFound = DriveUntilStall(FullDistanceInSteps + margin, maxSpeedForward);
                    positionChanged?.Invoke(PositionInMm(), false, attempt);
                    Send(ResetPosition);
                    result.stallMinPositionFound = DriveUntilStall(-(FullDistanceInSteps + margin), maxSpeedReverse);
                    if (result.IsOk)
                    {
                        // The minimum end is position 0; the camera waits a safety distance away.
                        Send(ResetPosition);
                        Send(SetPosition, Position(configuration?.SafetyDistanceFromLimitsInSteps ?? 0));
                    }
                }
                catch (CameraOperationException ex)
                {
                    log.Warn(ex, "Calibration attempt {0} of the stepper motor failed.", attempt);
                }

                positionChanged?.Invoke(PositionInMm(), true, attempt);
            }

            return result;
        }

        /// <summary>
        /// Sends the target and waits until the motor stalls (true) or stops without a stall or
        /// takes longer than the drive can (false).
        /// </summary>
        private bool DriveUntilStall(int target, int stepsPerSecond)
        {
            Send(SetPosition, Position(target));
            var timeout = TimeSpan.FromSeconds(Math.Abs(target) / (double)stepsPerSecond + 2);
            var watch = Stopwatch.StartNew();
            while (watch.Elapsed < timeout)
            {
                ReadStatus(out byte flags, out _);
                if ((flags & StatusStalled) != 0)
                {
                    Send(HardStop);
                    return true;
                }

                if ((flags & StatusMoving) == 0)
                {
                    return false;
                }

                Thread.Sleep(PollInterval_ms);
            }

            Send(HardStop);
            return false;
        }

        private double PositionInMm()
        {
            try
            {
                ReadStatus(out _, out int position);
                return position * ResolutionInMM;
            }
            catch (CameraOperationException)
            {
                return double.NaN;
            }
        }

        private static byte[] Position(int steps)
        {
            return new[] { (byte)(steps >> 8), (byte)steps };
        }

        private void Send(int command, params byte[] data)
        {
            var camera = CameraProvidingI2C ?? throw new InvalidOperationException("The stepper motor has no camera to reach its driver through.");
            var bytes = data.Length == 0 ? new byte[] { 0 } : data;
            int result = camera.WriteOverSerialBus(camera.PortType, DriverAddress, command, false, bytes);
            if (result != Native.IS_SUCCESS)
            {
                throw new CameraOperationException(result, $"stepper motor command 0x{command:X2}");
            }
        }

        private void ReadStatus(out byte flags, out int position)
        {
            var camera = CameraProvidingI2C ?? throw new InvalidOperationException("The stepper motor has no camera to reach its driver through.");
            var status = new byte[StatusLength];
            int result = camera.ReadI2C(DriverAddress, GetFullStatus, ref status);
            if (result != Native.IS_SUCCESS)
            {
                throw new CameraOperationException(result, "stepper motor status");
            }

            flags = status[0];
            position = (short)((status[1] << 8) | status[2]);
        }
    }
}
