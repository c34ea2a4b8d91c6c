using System;

namespace TubeStorage.Xml
{
    /// <summary>
    /// Makes <see cref="CustomXmlSerializer"/> write a non-public field or property (with getter
    /// and setter) as well. Public members are written without it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class XmlSerializeNonPublicAttribute : Attribute
    {
    }
}
