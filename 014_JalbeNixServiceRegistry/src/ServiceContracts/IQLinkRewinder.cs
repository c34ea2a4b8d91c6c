/*
 * Rewinder service reporting whether it is synced and its sync data.
 */
using JalbeNix.ServiceRegistry.Exceptions;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public interface IQLinkRewinder : IService
    {
        bool Synced { get; }
        IQLinkRewinderSyncInfo SyncInfo { get; }
    }
}
