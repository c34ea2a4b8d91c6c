/*
 * Outcome of one distance measurement, with icon registration results for it and its partner.
 * CsvString and DifferenceInMillimeter are get-only here, so this interface changes them only
 * through CreateCsvString and SetDifferenceInMillimeter.
 */
using TubeContracts.Enums;

namespace TubeContracts.Inspection
{
    public interface IMeasurementResult
    {
        string CsvString { get; }
        double DifferenceInMillimeter { get; }
        bool Failed { get; }
        IIconBasedMeasurementResult IconBasedMeasurementResult { get; set; }
        IIconBasedMeasurementResult IconBasedMeasurementResultOfPartner { get; set; }
        double MeasuredDistance { get; set; }
        MeasurementFailure MeasurementError { get; set; }
        bool Succeeded { get; }

        void CreateCsvString(int zoneId, double processingTimeInMilliseconds);
        void SetDifferenceInMillimeter(double differenceInMillimeter);
        string ToDisplayString();
    }
}
