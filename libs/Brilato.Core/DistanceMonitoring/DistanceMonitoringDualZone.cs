/*
 * Turns the two reticle measurements from DistanceMonitoringZone.Measure into one result: the gap
 * between the reticles and, through ApplyTolerance, how it changed from the reference image. A
 * missing or failed reticle ends the evaluation early with an error code.
 */
using System;
using Native;
using TubeContracts.Enums;
using TubeContracts.Inspection.Features.Measurement;

namespace Brilato.Core.DistanceMonitoring
{
    /// <summary>
    /// A zone of two reticles: the distance between their edges (or icons) along the measuring
    /// direction is watched. The difference is the measured distance less the reference distance,
    /// positive when they lie further apart. Without a reference the distance alone is reported
    /// (absolute, Incomplete).
    /// </summary>
    public class DistanceMonitoringDualZone : DistanceMonitoringZone
    {
        public DistanceMonitoringDualZone(MeasurementData data, ExclusiveNativeBuffer referenceImage, bool rotate)
            : base(data, referenceImage, rotate)
        {
        }

        protected override MeasurementResult Evaluate(ReticleMeasurement[] measurements)
        {
            double millimeterPerPixel = DistanceMonitoring.MillimeterPerPixel;
            ReticleMeasurement first = measurements[0];
            // A zone with a single reticle has no partner and is reported as partner not found.
            ReticleMeasurement partner = measurements.Length > 1 ? measurements[1] : null;
            var result = new MeasurementResult
            {
                IconBasedMeasurementResult = first.Icon,
                IconBasedMeasurementResultOfPartner = partner?.Icon
            };
            if (partner == null)
            {
                result.MeasurementError = MeasurementFailure.PatnerEdgesNotFound;
                return result;
            }

            // When both are Incomplete, neither reticle had a reference, so the gap is measured
            // but not compared. When only one is Incomplete, the next branch reports that as the
            // error.
            if (first.Error == MeasurementFailure.Incomplete && partner.Error == MeasurementFailure.Incomplete)
            {
                result.MeasurementError = MeasurementFailure.Incomplete;
                result.MeasuredDistance = Math.Abs(partner.Position - first.Position) * millimeterPerPixel;
                result.IsAbsolute = true;
                return result;
            }
            if (first.Error != MeasurementFailure.Success || partner.Error != MeasurementFailure.Success)
            {
                // When both failed, the first reticle's error is reported.
                result.MeasurementError = first.Error != MeasurementFailure.Success ? first.Error : partner.Error;
                return result;
            }

            // Position less Offset is each reticle's reference position. Example: references 100
            // and 150 with offsets 2 and -1 give positions 102 and 149, so the gap is 47 against
            // 50 and the difference is -3 pixels.
            double referenceDistance = (partner.Position - partner.Offset) - (first.Position - first.Offset);
            double distance = partner.Position - first.Position;
            result.MeasuredDistance = Math.Abs(distance) * millimeterPerPixel;
            // Taking absolute values keeps the sign the same whichever reticle lies first.
            ApplyTolerance(result, (Math.Abs(distance) - Math.Abs(referenceDistance)) * millimeterPerPixel);
            return result;
        }
    }
}
