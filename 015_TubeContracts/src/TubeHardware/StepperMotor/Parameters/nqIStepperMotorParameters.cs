/*
 * Traverse settings in millimetres and steps, with motor and stall sets. Those sets are get-only
 * here, but their values are changed through the returned objects, and MaxPositionX is a short.
 */
using TubeHardware.StepperMotor.Parameters;

namespace TubeHardware.StepperMotor.Parameters
{
    public interface nqIStepperMotorParameters
    {
        double LengthOfTraverse_mm { get; }
        nqIMotorParameters MotorParameters { get; }
        int SafetyDistanceFromLimitsInSteps { get; set; }
        double TraverseResolution_mm { get; set; }
        short MaxPositionX { get; set; }
        nqIStallParameters StallParameters { get; }
    }
}
