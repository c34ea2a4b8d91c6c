/*
 * Lets the windows stop the inspection or have the minimum and maximum images made anew. Each call
 * logs, then raises an event on GD.SystemProvider for its handlers, and InspectionEnabled reads
 * GD.Production.
 */
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using NLog;

namespace Brilato.Core.Services
{
    /// <summary>
    /// The running inspection as the windows control it; the main window carries the requests out
    /// (GD.SystemProvider.DeactivateInspectionEvent, InvalidateMinMaxImagesEvent).
    /// </summary>
    public class InspectionService : IInspectionService, IService
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        public InspectionService()
        {
            // Calls Register as soon as it is built, so no separate setup call follows
            // construction.
            this.Register();
        }

        public ServiceType ServiceType => ServiceType.Inspection;

        public void InvalidateMinMaxImages()
        {
            log.Debug("The minimum and maximum images are made anew");
            GD.SystemProvider.RaiseInvalidateMinMaxImagesEvent();
        }

        public void DeactivateInspection(string reason)
        {
            // The reason is only logged; the raised event does not receive it.
            log.Info("The inspection is stopped: {0}", reason);
            GD.SystemProvider.RaiseDeactivateInspectionEvent(false);
        }

        public bool InspectionEnabled => GD.Production.InspectionEnabled;
    }
}
