namespace TubeContracts.Configuration.EagleView
{
    /// <summary>
    /// How the traversing camera's windows ask for values (SettingsType.EagleViewUserInterface).
    /// </summary>
    public interface IUserInterface
    {
        /// <summary>
        /// True: a cylinder's length is entered in teeth of its gear, else in millimetres or
        /// inches.
        /// </summary>
        bool CylinderLengthInputUnitIsTeeth { get; set; }

        /// <summary>
        /// Seconds between two updates of the reference image sequence.
        /// </summary>
        int ReferenceSequenceUpdateTimerIntervalInSeconds { get; set; }
    }
}
