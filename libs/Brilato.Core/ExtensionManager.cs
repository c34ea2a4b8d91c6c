namespace Brilato.Core.ExtensionManager
{
    /// <summary>
    /// The manager of the program's extensions. TubeScan declares a field of it that nothing
    /// assigns or reads, and accepts an ExtensionDir argument that nothing reads, so no extension
    /// is ever loaded and the class has no members.
    /// </summary>
    public class ExtensionManager
    {
    }
}
