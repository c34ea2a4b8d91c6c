/*
 * Outcome and timing of a repeated run, with a failure message and a formatted summary.
 */
using System;

namespace TubeContracts.Inspection
{
    public interface IExecutionResult
    {
        bool HasFailed { get; }
        int Iterations { get; }
        TimeSpan AverageExecutionTime { get; }
        TimeSpan TotalExecutionTime { get; }
        string FailureMessage { get; }

        string ToFormattedString();
    }
}
