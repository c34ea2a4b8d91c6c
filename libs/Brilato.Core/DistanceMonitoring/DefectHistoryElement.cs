using TubeContracts.Enums;
using TubeContracts.Inspection;
using TubeContracts.Inspection.Features.Measurement;

namespace Brilato.Core.DistanceMonitoring
{
    /// <summary>
    /// A failed measurement of a zone, kept for the defect history of the measurement results
    /// window.
    /// </summary>
    public class DefectHistoryElement
    {
        public int Repeat { get; set; }

        public int ZoneId { get; set; }

        public MeasurementFailure ErrorCode { get; set; }

        /// <summary>
        /// The difference from the reference in millimetres, or the measured distance when
        /// IsAbsolute.
        /// </summary>
        public double Result { get; set; }

        public bool IsAbsolute { get; set; }

        /// <summary>
        /// The icon registration of the zone's (first) reticle; an unused result when the zone is
        /// not icon based.
        /// </summary>
        public IIconBasedMeasurementResult IconBasedResultData { get; set; } = new IconBasedMeasurementResult();

        /// <summary>
        /// The icon registration of a dual zone's partner reticle; an unused result otherwise.
        /// </summary>
        public IIconBasedMeasurementResult IconBasedResultDataOfPartner { get; set; } = new IconBasedMeasurementResult();

        /// <summary>
        /// The element of the result of the zone in the repeat.
        /// </summary>
        public static DefectHistoryElement FromResult(MeasurementResult result, int zoneId, int repeat)
        {
            return new DefectHistoryElement
            {
                Repeat = repeat,
                ZoneId = zoneId,
                ErrorCode = result.MeasurementError,
                IsAbsolute = result.IsAbsolute,
                Result = result.IsAbsolute ? result.MeasuredDistance : result.DifferenceInMillimeter,
                IconBasedResultData = Copy(result.IconBasedMeasurementResult),
                IconBasedResultDataOfPartner = Copy(result.IconBasedMeasurementResultOfPartner)
            };
        }

        /// <summary>
        /// The history gets copies, which the results window may change.
        /// </summary>
        private static IIconBasedMeasurementResult Copy(IIconBasedMeasurementResult source)
        {
            if (source == null)
            {
                return new IconBasedMeasurementResult();
            }
            return new IconBasedMeasurementResult
            {
                RegistrationQuality = source.RegistrationQuality,
                RegistrationOffsetInMillimeter = source.RegistrationOffsetInMillimeter,
                UpsamplingOffsetInMillimeter = source.UpsamplingOffsetInMillimeter,
                TotalOffsetInMillimeter = source.TotalOffsetInMillimeter,
                RegistrationOffsetOK = source.RegistrationOffsetOK,
                RegistrationQualityOK = source.RegistrationQualityOK,
                Roi = source.Roi,
                InUse = source.InUse,
                IsVertical = source.IsVertical
            };
        }
    }
}
