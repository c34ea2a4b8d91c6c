/*
 * Archiver that can be started, stopped and asked whether it runs.
 */
namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public interface ITicketArchiver
    {
        bool IsRunning { get; }

        void Start();

        void Stop();
    }
}
