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
    }
}
