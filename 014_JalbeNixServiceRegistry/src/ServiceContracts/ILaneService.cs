namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    /// <summary>
    /// The lanes of the web in image columns (registered as ServiceType.LaneService).
    /// </summary>
    public interface ILaneService
    {
        /// <summary>
        /// The measured lanes, left to right; none while no measurement waits for confirmation
        /// or is confirmed.
        /// </summary>
        IWebLane[] GetWebLanes();
    }
}
