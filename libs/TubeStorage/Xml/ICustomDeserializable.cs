namespace TubeStorage.Xml
{
    /// <summary>
    /// An object that wants to know while <see cref="CustomXmlDeserializer"/> fills it, e.g. to
    /// hold back change notifications.
    /// </summary>
    public interface ICustomDeserializable
    {
        /// <summary>
        /// Set true before the deserializer assigns the stored members and false afterwards.
        /// </summary>
        bool IsDeserializing { get; set; }
    }
}
