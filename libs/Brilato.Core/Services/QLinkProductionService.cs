using JalbeNix.ServiceRegistry;

namespace Brilato.Core.Services
{
    /// <summary>
    /// The production state of the program (GD.Production.State) for the windows.
    /// </summary>
    public class QLinkProductionService : IQLinkProductionService, IService
    {
        public QLinkProductionService()
        {
            this.Register();
        }

        public ServiceType ServiceType => ServiceType.Production;

        public bool IsInProduction => GD.Production.State.IsInProduction;
    }
}
