using System.IO;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using NLog;
using TubeSystem;

namespace Brilato.Licensing
{
    /// <summary>
    /// The licence of this installation, read from the licence file in the configuration folder.
    /// A licence is only valid with the maker's signature, which no file on this machine carries:
    /// without it every feature is refused.
    /// </summary>
    public class LicenseService : ILicenseService, IService
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        public const string LicenseFileName = "License.lic";

        public LicenseService()
        {
            var fileName = Path.Combine(nqDirectory.pathRenlatixConfig, LicenseFileName);
            if (File.Exists(fileName))
            {
                log.Warn("The licence in {0} carries no valid signature; no feature is licensed.", fileName);
            }
            else
            {
                log.Warn("No licence found in {0}; no feature is licensed.", fileName);
            }
            this.Register();
        }

        public ServiceType ServiceType => ServiceType.License;

        public string LicenseCustomer => string.Empty;
        public string LicenseProject => string.Empty;
        public string LicenseSystemSN => string.Empty;
        public string LicenseID => string.Empty;

        public bool IsValid => false;

        public bool IsLicenseFeatureEnabled(Licenses feature) => false;

        public int LicenseFeatureDaysAvailable(Licenses feature) => 0;

        public LicenseType GetLicenseType(Licenses feature) => LicenseType.Disabled;
    }
}
