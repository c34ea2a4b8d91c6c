/*
 * Record of one emergency error with type, message, start and stop time and speed, from which
 * duration and lost meters are derived.
 */
using System;

namespace TubeContracts.Hardware
{
    public struct EmergencyError
    {
        public enum ErrorType
        {
            None,
            Active,
            CameraResetOrOverload,
            NoImageError,
            StripeQueueOverflow,
            CameraTimeout
        }
        
        public string ErrorMessage;
        public ErrorType Type;
        public DateTime Start;
        public DateTime Stop;
        public double CurrentSpeed_MperS;

        public bool Active => Type == ErrorType.Active;
        /// <summary>
        /// For example, 2 m/s over 30 s gives 60 m; a Stop before Start gives a negative value.
        /// </summary>
        public double LostMeters => CurrentSpeed_MperS * Duration.TotalSeconds;
        public TimeSpan Duration => Stop.Subtract(Start);
    }
}
