namespace TubeStorage.Persistence
{
    /// <summary>
    /// A collection with a name to show.
    /// </summary>
    public interface INamedCollection
    {
        /// <summary>
        /// Name of the collection.
        /// </summary>
        string Name { get; }
    }
}
