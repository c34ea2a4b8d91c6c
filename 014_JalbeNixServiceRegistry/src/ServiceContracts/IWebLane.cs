namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    /// <summary>
    /// One lane of the web, by its borders in columns of the camera's reference image.
    /// </summary>
    public interface IWebLane
    {
        /// <summary>
        /// First column of the lane.
        /// </summary>
        double Left { get; }

        /// <summary>
        /// Column just past the lane.
        /// </summary>
        double Right { get; }
    }
}
