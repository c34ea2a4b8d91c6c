using JalbeNix.ServiceRegistry.ServiceContracts;

namespace Brilato.Licensing
{
    /// <summary>
    /// Questions about the licensed features that the windows ask of the licence service.
    /// </summary>
    public static class LicenseServiceExtensions
    {
        /// <summary>
        /// True when the dynamic roll map (drawn while the web passes) is licensed.
        /// </summary>
        public static bool IsDynamicRollmapEnabled(this ILicenseService me)
        {
            return AuxiliaryFunctions.Extensions.LicenseServiceExtensions.IsDynamicRollmapEnabled(me);
        }

        /// <summary>
        /// True when the distance monitoring of marks on the web is licensed.
        /// </summary>
        public static bool IsDistanceMonitoringEnabled(this ILicenseService me)
        {
            return AuxiliaryFunctions.Extensions.LicenseServiceExtensions.IsDistanceMonitoringEnabled(me);
        }

        /// <summary>
        /// True when this installation runs as a QLink rewinder (as
        /// AuxiliaryFunctions.Extensions.LicenseServiceExtensions tells the other parts).
        /// </summary>
        public static bool IsQLinkRewinder(this ILicenseService me)
        {
            return AuxiliaryFunctions.Extensions.LicenseServiceExtensions.IsQLinkRewinder(me);
        }

        /// <summary>
        /// True when this installation runs as a QLink press or archiver.
        /// </summary>
        public static bool IsQLinkPressOrArchiver(this ILicenseService me)
        {
            return me.IsLicenseFeatureEnabled(Licenses.QLinkPress) || me.IsLicenseFeatureEnabled(Licenses.QLinkArchiver);
        }
    }
}
