namespace TubeContracts.Configuration.EagleView
{
    /// <summary>
    /// The traversing camera's stepper motor (SettingsType.EagleViewStepperMotor): the length of
    /// its traverse and how far one step moves it.
    /// </summary>
    public interface IStepperMotor
    {
        double LengthOfTraverse_mm { get; }

        /// <summary>
        /// Distance moved per step, in millimetres.
        /// </summary>
        double TraverseResolution_mm { get; set; }

        /// <summary>
        /// The far end of the traverse, in steps.
        /// </summary>
        short MaxPositionX { get; set; }
    }
}
