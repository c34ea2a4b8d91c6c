/*
 * Lets callers that hold interface references ask whether a property is supported on settings,
 * gain, black-level or statistics objects.
 */
using JalbeNix.Vision.Contracts;

namespace JalbeNix.Vision.Extensions
{
    public static class SettingsExtensions
    {

        /// <summary>
        /// Each overload forwards to PropertyResolver, which checks the runtime type, so
        /// PropertyIsSupported("ExposureTime") reads ExposureTimeSupported on the concrete class or
        /// returns true when it is absent.
        /// </summary>
        public static bool PropertyIsSupported(this ICameraSettings settings, string propertyName)
        {
            return Data.PropertyResolver.PropertyIsSupported(settings, propertyName);
        }
        public static bool PropertyIsSupported(this IGainSettings settings, string propertyName)
        {
            return Data.PropertyResolver.PropertyIsSupported(settings, propertyName);
        }
        public static bool PropertyIsSupported(this IBlackLevelSettings settings, string propertyName)
        {
            return Data.PropertyResolver.PropertyIsSupported(settings, propertyName);
        }
        public static bool PropertyIsSupported(this IAcquisitionStatistics settings, string propertyName)
        {
            return Data.PropertyResolver.PropertyIsSupported(settings, propertyName);
        }
    }
}
