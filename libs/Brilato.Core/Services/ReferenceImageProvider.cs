using System;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using NLog;

namespace Brilato.Core.Services
{
    /// <summary>
    /// The reference image state of the production (GD.Production.ReferenceImagePresent) for the
    /// windows: its changes, and the request to drop it, which the main window carries out
    /// (GD.SystemProvider.DiscardReferenceImageEvent).
    /// </summary>
    public class ReferenceImageProvider : IReferenceImageProvider, IService
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        public ReferenceImageProvider()
        {
            tsProductionData.ReferenceImagePresentChanged += OnReferenceImagePresentChanged;
            this.Register();
        }

        public ServiceType ServiceType => ServiceType.ReferenceImageProvider;

        public bool ReferenceImagePresent => GD.Production.ReferenceImagePresent;

        public event Action ReferenceImagePresentChanged = () => { };

        public void DiscardReferenceImage()
        {
            log.Info("The reference image is discarded");
            GD.SystemProvider.RaiseDiscardReferenceImageEvent();
        }

        private void OnReferenceImagePresentChanged(bool present)
        {
            ReferenceImagePresentChanged();
        }
    }
}
