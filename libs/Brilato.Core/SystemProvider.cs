namespace Brilato.Core
{
    /// <summary>
    /// Events of the running system that the windows and the main window follow, raised through
    /// the one instance. (The job's events are GD.SystemProvider's.)
    /// </summary>
    public partial class SystemProvider
    {
        private SystemProvider()
        {
        }

        public static SystemProvider Instance { get; } = new SystemProvider();
    }
}
