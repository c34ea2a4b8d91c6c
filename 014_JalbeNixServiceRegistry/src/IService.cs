/*
 * Base service contract; its ServiceType is its registry key.
 */
namespace JalbeNix.ServiceRegistry
{
    public interface IService
    {
        ServiceType ServiceType { get; }
    }
}
