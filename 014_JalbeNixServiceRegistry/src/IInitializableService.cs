/*
 * Service needing an Initialize call; Initialized reports whether it succeeded.
 */
namespace JalbeNix.ServiceRegistry
{
    public interface IInitializableService : IService
    {
        bool Initialized { get; }
        void Initialize();
    }
}
