/*
 * Gives an object a display string taken from localized user-message resources.
 */
namespace TubeSystem.Workflow.DirectoryQueues
{
    public interface ILocalized
    {
        string Localized { get; }
    }
}
