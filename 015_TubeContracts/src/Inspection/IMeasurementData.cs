/*
 * Setup of one distance measurement: its reticles, negative and positive tolerances in
 * millimetres, orientation, evaluation and processing methods, and the icon search size in pixels.
 * Failed is get-only here, so through this interface the outcome changes only by SetResult, which
 * also takes a display text and the repeat index.
 */
using System.Collections.Generic;

using TubeContracts.Enums;

namespace TubeContracts.Inspection
{
    public interface IMeasurementData : IShapeData
    {
        IList<IReticleData> ReticlesGeneric { get; set; }
        double NegativeToleranceInMillimeter { get; set; }
        double PositiveToleranceInMillimeter { get; set; }
        MeasurementOrientation Orientation { get; set; }
        GrayValueProfileEvaluationMode EvaluationMode { get; set; }
        DistanceMonitoringProcessingMethod ProcessingMethod { get; set; }
        bool Failed { get; }
        bool ReferenceFailed { get; set; }
        int EdgeThreshold { get; }
        int IconBasedRegistrationSearchSizeXInPixel { get; }
        int IconBasedRegistrationSearchSizeYInPixel { get; }

        void SetResult(bool failed, string displayResult, int repeatIndex);
    }
}
