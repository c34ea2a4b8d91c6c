using System.Globalization;
using TubeContracts.Enums;

namespace TubeContracts.Inspection.Features.Measurement
{
    /// <summary>
    /// Outcome of measuring one zone in one repeat: the measured distance, its difference from the
    /// reference and, when it failed, why.
    /// </summary>
    public class MeasurementResult : IMeasurementResult
    {
        /// <summary>
        /// Millimetres per inch.
        /// </summary>
        public const double MillimeterPerInch = 25.4;

        public MeasurementResult()
        {
        }

        public MeasurementResult(MeasurementFailure error)
        {
            MeasurementError = error;
        }

        /// <summary>
        /// The line CreateCsvString built last; empty before.
        /// </summary>
        public string CsvString { get; private set; } = string.Empty;

        /// <summary>
        /// Difference of the measured distance from the reference, in millimetres (positive: longer
        /// or further on).
        /// </summary>
        public double DifferenceInMillimeter { get; private set; }

        public bool Failed => MeasurementError != MeasurementFailure.Success;

        public bool Succeeded => !Failed;

        public IIconBasedMeasurementResult IconBasedMeasurementResult { get; set; }

        public IIconBasedMeasurementResult IconBasedMeasurementResultOfPartner { get; set; }

        /// <summary>
        /// The measured distance in millimetres: a dual zone's distance between its edges, a single
        /// zone's edge position relative to the repeat.
        /// </summary>
        public double MeasuredDistance { get; set; }

        public MeasurementFailure MeasurementError { get; set; }

        /// <summary>
        /// True when the result holds only the measured distance, not a difference from the
        /// reference (the reference had no edges to compare with).
        /// </summary>
        public bool IsAbsolute { get; set; }

        /// <summary>
        /// Example for zone 3: "3;OutOfTolerance;12.3400;+0.6200;1.25".
        /// </summary>
        public void CreateCsvString(int zoneId, double processingTimeInMilliseconds)
        {
            CsvString = string.Format(CultureInfo.InvariantCulture, "{0};{1};{2:0.0000};{3:+0.0000;-0.0000;0.0000};{4:0.00}",
                zoneId, MeasurementError, MeasuredDistance, DifferenceInMillimeter, processingTimeInMilliseconds);
        }

        public void SetDifferenceInMillimeter(double differenceInMillimeter)
        {
            DifferenceInMillimeter = differenceInMillimeter;
        }

        /// <summary>
        /// The display text in millimetres.
        /// </summary>
        public string ToDisplayString()
        {
            return ToDisplayString(Succeeded, MeasurementError, IsAbsolute ? MeasuredDistance : DifferenceInMillimeter, true, IsAbsolute);
        }

        /// <summary>
        /// The text a result is listed with. A value is shown when the measurement succeeded, when
        /// it was out of tolerance and when it is an absolute distance: a difference with its sign
        /// ("+0.12 mm"), an absolute distance without ("12.34 mm"); in inches with three decimals
        /// when not metric ("+0.005 in"). Any other failure is shown as its reason ("Edges not
        /// found").
        /// </summary>
        public static string ToDisplayString(bool success, MeasurementFailure failure, double resultInMillimeter, bool metric, bool isAbsolute)
        {
            if (!success && failure != MeasurementFailure.OutOfTolerance && failure != MeasurementFailure.Success && !isAbsolute)
            {
                return FailureText(failure);
            }

            double value = metric ? resultInMillimeter : resultInMillimeter / MillimeterPerInch;
            string unit = metric ? "mm" : "in";
            string format = metric
                ? (isAbsolute ? "0.00" : "+0.00;-0.00;0.00")
                : (isAbsolute ? "0.000" : "+0.000;-0.000;0.000");
            return value.ToString(format, CultureInfo.InvariantCulture) + " " + unit;
        }

        /// <summary>
        /// The reason of a failure as shown to the operator.
        /// </summary>
        public static string FailureText(MeasurementFailure failure)
        {
            switch (failure)
            {
                case MeasurementFailure.Success:
                    return "OK";
                case MeasurementFailure.OutOfTolerance:
                    return "Out of tolerance";
                case MeasurementFailure.PatnerEdgesNotFound:
                    return "Partner edge not found";
                case MeasurementFailure.EdgesNotFound:
                    return "Edges not found";
                case MeasurementFailure.Incomplete:
                    return "Incomplete";
                case MeasurementFailure.IconBasedRegistrationFailed:
                    return "Icon not found";
                case MeasurementFailure.IconBasedRegistrationQualityTooBad:
                    return "Icon quality too bad";
                default:
                    return failure.ToString();
            }
        }

        public override string ToString()
        {
            return ToDisplayString();
        }
    }
}
