using System.Collections.Generic;

namespace TubeContracts.Configuration
{
    /// <summary>
    /// The machine's measured braking (SettingsType.BrakingCurve): per speed how far and how long
    /// it runs on until it stands.
    /// </summary>
    public interface IBrakingCurveSettings
    {
        /// <summary>
        /// True once a curve has been measured.
        /// </summary>
        bool Calibrated { get; }

        IEnumerable<BrakingCurvePoint> BrakingCurve { get; }

        /// <summary>
        /// Drops the curve, so that it is measured again from the next stops.
        /// </summary>
        void Recalibrate();
    }

    /// <summary>
    /// One point of a braking curve: the speed (metres per second), the camera lines the machine
    /// runs on and the seconds it takes to stand.
    /// </summary>
    public class BrakingCurvePoint
    {
        public double Speed { get; set; }
        public long BrakingDistanceLines { get; set; }
        public double TimeToStop { get; set; }
    }
}
