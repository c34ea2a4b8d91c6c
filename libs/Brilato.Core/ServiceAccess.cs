using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;

namespace Brilato.Core
{
    /// <summary>
    /// The inspection tools with editors of their own as the windows reach them: the service
    /// registered under the tool's ServiceType, or, where none is registered, a tool that is not
    /// available (Enabled false).
    /// </summary>
    public static class ServiceAccess
    {
        public static IInspectionToolService DeltaEService => Tool(ServiceType.DeltaE);

        public static IInspectionToolService BarcodeService => Tool(ServiceType.Barcode);

        public static IInspectionToolService NumberRecognitionService => Tool(ServiceType.NumberRecognition);

        private static IInspectionToolService Tool(ServiceType serviceType)
        {
            return ServiceExtensions.Services[serviceType] as IInspectionToolService ?? NotAvailable.Instance;
        }

        private class NotAvailable : IInspectionToolService
        {
            public static readonly NotAvailable Instance = new NotAvailable();

            public bool Enabled => false;
        }
    }
}
