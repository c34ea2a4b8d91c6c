/*
 * Single read-only safety margin, in steps, kept from the stepper motor limits.
 */
namespace TubeContracts.Configuration
{
    public interface IStepperMotorConfiguration
    {
        int SafetyDistanceFromLimitsInSteps { get; }
    }
}
