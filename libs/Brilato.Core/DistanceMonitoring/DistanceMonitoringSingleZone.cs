using Native;
using TubeContracts.Enums;
using TubeContracts.Inspection.Features.Measurement;

namespace Brilato.Core.DistanceMonitoring
{
    /// <summary>
    /// A zone of one reticle: the position of its edge (or icon) within the repeat is watched. The
    /// difference is how far the edge lies from its reference position once the registration is
    /// taken off, positive to the right (or down) in the image as shown.
    /// </summary>
    public class DistanceMonitoringSingleZone : DistanceMonitoringZone
    {
        public DistanceMonitoringSingleZone(MeasurementData data, ExclusiveNativeBuffer referenceImage, bool rotate)
            : base(data, referenceImage, rotate)
        {
        }

        protected override MeasurementResult Evaluate(ReticleMeasurement[] measurements)
        {
            ReticleMeasurement measurement = measurements[0];
            var result = new MeasurementResult
            {
                IconBasedMeasurementResult = measurement.Icon,
                MeasuredDistance = measurement.Position * DistanceMonitoring.MillimeterPerPixel
            };
            if (measurement.Error != MeasurementFailure.Success)
            {
                result.MeasurementError = measurement.Error;
                return result;
            }
            ApplyTolerance(result, ShownDirection(measurement.Offset) * DistanceMonitoring.MillimeterPerPixel);
            return result;
        }
    }
}
