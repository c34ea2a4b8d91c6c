namespace Brilato.Core.DistanceMonitoring
{
    /// <summary>
    /// Options of the icon based distance measurement that hold for the running program and are
    /// not stored (the settings window's debug tab sets them).
    /// </summary>
    public class IconBasedMeasurement
    {
        public static IconBasedMeasurement Instance { get; } = new IconBasedMeasurement();

        private IconBasedMeasurement()
        {
        }

        /// <summary>
        /// The first registration of an icon is found by the sum of squared differences instead
        /// of the correlation.
        /// </summary>
        public bool UseInitialRegistrationMethodSSD { get; set; }
    }
}
