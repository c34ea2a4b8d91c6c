using JalbeNix.ServiceRegistry.ServiceContracts;

namespace AuxiliaryFunctions.Extensions
{
    /// <summary>
    /// Questions about the machine's role that the code asks of the licence.
    /// </summary>
    public static class LicenseServiceExtensions
    {
        /// <summary>
        /// True when this installation runs as a QLink rewinder.
        /// </summary>
        public static bool IsQLinkRewinder(this ILicenseService me)
        {
            return me.IsLicenseFeatureEnabled(Licenses.QLinkRewinder);
        }

        /// <summary>
        /// True when the distance monitoring of marks on the web is licensed.
        /// </summary>
        public static bool IsDistanceMonitoringEnabled(this ILicenseService me)
        {
            return me.IsLicenseFeatureEnabled(Licenses.DistanceMonitoring);
        }

        /// <summary>
        /// True when the dynamic roll map (drawn while the web passes) is licensed.
        /// </summary>
        public static bool IsDynamicRollmapEnabled(this ILicenseService me)
        {
            return me.IsLicenseFeatureEnabled(Licenses.DynamicRollMap);
        }

        /// <summary>
        /// True when windows on a second monitor (the strobe window) are licensed.
        /// </summary>
        public static bool IsMultiMonitorSupportEnabled(this ILicenseService me)
        {
            return me.IsLicenseFeatureEnabled(Licenses.MultiMonitorSupport);
        }
    }
}
