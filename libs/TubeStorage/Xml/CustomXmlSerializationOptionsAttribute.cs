using System;

namespace TubeStorage.Xml
{
    /// <summary>
    /// Options for <see cref="CustomXmlSerializer"/>, taken from the type of the serialized root
    /// object. Without the attribute all three are as in
    /// <c>CustomXmlSerializationOptions(true, true, false)</c>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public sealed class CustomXmlSerializationOptionsAttribute : Attribute
    {
        /// <param name="useTypeCache">Type names go once into a table at the top of the document
        /// and elements refer to them by number; otherwise each element carries the full name.</param>
        /// <param name="useGraphSerialization">An object met more than once is written once and
        /// referred to afterwards, so shared references and cycles survive; otherwise it is written
        /// again each time and a cycle is an error.</param>
        /// <param name="omitDefaultValues">Members whose value equals their
        /// <see cref="System.ComponentModel.DefaultValueAttribute"/> are not written; reading them
        /// back leaves the value the constructor gave.</param>
        public CustomXmlSerializationOptionsAttribute(bool useTypeCache, bool useGraphSerialization, bool omitDefaultValues)
        {
            UseTypeCache = useTypeCache;
            UseGraphSerialization = useGraphSerialization;
            OmitDefaultValues = omitDefaultValues;
        }

        /// <summary>
        /// Type names are written once in a table.
        /// </summary>
        public bool UseTypeCache { get; }

        /// <summary>
        /// Objects met more than once are written once.
        /// </summary>
        public bool UseGraphSerialization { get; }

        /// <summary>
        /// Members at their declared default value are left out.
        /// </summary>
        public bool OmitDefaultValues { get; }
    }
}
