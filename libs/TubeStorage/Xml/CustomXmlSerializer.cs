using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using NLog;

namespace TubeStorage.Xml
{
    /// <summary>
    /// Writes objects to XML by reflection. Unlike System.Xml.Serialization it also writes public
    /// properties with non-public setters, non-public members marked
    /// <see cref="XmlSerializeNonPublicAttribute"/>, dictionaries and object graphs; it needs no
    /// public constructor.
    /// </summary>
    /// <remarks>
    /// Document layout:
    /// <code>
    /// &lt;Name version="1" assemblyVersion="1.2.0.0" softwareVersion="5.6.0.0" type="Ns.Type, Assembly"&gt;
    ///   &lt;Member value="42" /&gt;                      simple value (invariant culture, enums by name)
    ///   &lt;Member null="true" /&gt;
    ///   &lt;Member&gt;&lt;Inner value="x" /&gt;&lt;/Member&gt;      class or struct: one element per member
    ///   &lt;List&gt;&lt;Item value="1" /&gt;&lt;/List&gt;            array or list
    ///   &lt;Map&gt;&lt;Item&gt;&lt;Key value="a" /&gt;&lt;Value value="1" /&gt;&lt;/Item&gt;&lt;/Map&gt;   dictionary or StringDictionary
    ///   &lt;Other type="Ns.Derived, Assembly"&gt;...      runtime type differs from the declared one
    ///   &lt;Shared id="0"&gt;...&lt;/Shared&gt; &lt;Again ref="0" /&gt;   graph serialization
    /// &lt;/Name&gt;
    /// </code>
    /// With the type cache, <c>typeid="n"</c> replaces <c>type</c> and the root holds
    /// <c>typeCache="true"</c> and a first child <c>&lt;TypeCache&gt;&lt;Type id="n" name="..."/&gt;</c>.
    /// </remarks>
    public sealed class CustomXmlSerializer
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Ending of the temporary file <see cref="WriteToFile"/> writes before it replaces the
        /// target.
        /// </summary>
        internal const string TempExtension = ".tmp";

        private static readonly CustomXmlSerializationOptionsAttribute DefaultOptions = new CustomXmlSerializationOptionsAttribute(true, true, false);

        private readonly XmlDocument m_doc = new XmlDocument();
        private readonly CustomXmlSerializationOptionsAttribute m_options;
        private readonly Dictionary<Type, int> m_typeIds = new Dictionary<Type, int>();
        private readonly Dictionary<object, Reference> m_written = new Dictionary<object, Reference>(ReferenceComparer.Instance);
        private readonly HashSet<object> m_inProgress = new HashSet<object>(ReferenceComparer.Instance);
        private int m_nextId;

        private CustomXmlSerializer(CustomXmlSerializationOptionsAttribute options)
        {
            m_options = options;
        }

        /// <summary>
        /// Serializes <paramref name="obj"/> into a document whose root element is
        /// <paramref name="name"/> and records the object version, the version of the assembly
        /// that defines the object's type and <paramref name="softwareVersion"/>.
        /// </summary>
        /// <param name="obj">Object to write; null gives a root marked null.</param>
        /// <param name="version">Object version, checked against the maximum supported version
        /// when read.</param>
        /// <param name="name">Root element name.</param>
        /// <param name="softwareVersion">Version of the writing software; may be null.</param>
        public static XmlDocument Serialize(object obj, int version, string name, Version softwareVersion)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("The root name must not be empty.", nameof(name));
            }
            CustomXmlSerializationOptionsAttribute options = obj?.GetType().GetCustomAttribute<CustomXmlSerializationOptionsAttribute>(true) ?? DefaultOptions;
            return new CustomXmlSerializer(options).SerializeRoot(obj, version, name, softwareVersion);
        }

        /// <summary>
        /// Saves <paramref name="doc"/> as UTF-8 to a temporary file beside
        /// <paramref name="path"/>, opened with <paramref name="options"/>, and then replaces
        /// <paramref name="path"/> with it, so readers see either the old or the new file.
        /// </summary>
        public static void WriteToFile(XmlDocument doc, string path, FileOptions options)
        {
            if (doc == null)
            {
                throw new ArgumentNullException(nameof(doc));
            }
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("The path must not be empty.", nameof(path));
            }
            string target = Path.GetFullPath(path);
            string temp = target + "." + Guid.NewGuid().ToString("N").Substring(0, 8) + TempExtension;
            var settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
            try
            {
                using (var stream = new FileStream(temp, FileMode.CreateNew, FileAccess.Write, FileShare.None, 4096, options & ~FileOptions.DeleteOnClose))
                {
                    using (XmlWriter writer = XmlWriter.Create(stream, settings))
                    {
                        doc.Save(writer);
                    }
                    stream.Flush((options & FileOptions.WriteThrough) != 0);
                }
                ReplaceFile(temp, target);
            }
            finally
            {
                if (File.Exists(temp))
                {
                    try
                    {
                        File.Delete(temp);
                    }
                    catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                    {
                        log.Warn(ex, "Temporary file {0} could not be removed", temp);
                    }
                }
            }
        }

        /// <summary>
        /// Serializes <paramref name="obj"/> (see <see cref="Serialize"/>) and writes it to
        /// <paramref name="path"/> (see <see cref="WriteToFile"/>).
        /// </summary>
        public static void SerializeToFile(object obj, string path, int version, string name, Version softwareVersion, FileOptions options)
        {
            WriteToFile(Serialize(obj, version, name, softwareVersion), path, options);
        }

        /// <summary>
        /// Type an object is written as. A type built at run time (a subtype that reads the
        /// members of old files, see <see cref="CustomXmlDeserializer.typeMap"/>) cannot be loaded
        /// again, so its object is written as its first base type from an assembly on disk, with
        /// that type's members and assembly version.
        /// </summary>
        private static Type WrittenType(Type type)
        {
            while (type.Assembly.IsDynamic && type.BaseType != null)
            {
                type = type.BaseType;
            }
            return type;
        }

        private static void ReplaceFile(string source, string target)
        {
            if (!File.Exists(target))
            {
                File.Move(source, target);
                return;
            }
            try
            {
                File.Replace(source, target, null, true);
            }
            catch (Exception ex) when (ex is IOException || ex is PlatformNotSupportedException || ex is UnauthorizedAccessException)
            {
                // Some file systems (network shares) refuse the replace; delete and move instead.
                log.Debug(ex, "Replacing {0} failed, deleting and moving instead", target);
                File.Delete(target);
                File.Move(source, target);
            }
        }

        private XmlDocument SerializeRoot(object obj, int version, string name, Version softwareVersion)
        {
            m_doc.AppendChild(m_doc.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement root = m_doc.CreateElement(XmlConvert.EncodeLocalName(name));
            m_doc.AppendChild(root);
            root.SetAttribute(XmlFormat.VersionAttribute, XmlConvert.ToString(version));
            Version assemblyVersion = obj == null ? null : WrittenType(obj.GetType()).Assembly.GetName().Version;
            if (assemblyVersion != null)
            {
                root.SetAttribute(XmlFormat.AssemblyVersionAttribute, assemblyVersion.ToString());
            }
            if (softwareVersion != null)
            {
                root.SetAttribute(XmlFormat.SoftwareVersionAttribute, softwareVersion.ToString());
            }

            WriteValue(root, obj, typeof(object));

            if (m_typeIds.Count > 0)
            {
                XmlElement table = m_doc.CreateElement(XmlFormat.TypeCacheElement);
                foreach (KeyValuePair<Type, int> entry in m_typeIds)
                {
                    XmlElement type = m_doc.CreateElement(XmlFormat.TypeEntryElement);
                    type.SetAttribute(XmlFormat.IdAttribute, XmlConvert.ToString(entry.Value));
                    type.SetAttribute(XmlFormat.NameAttribute, XmlFormat.TypeName(entry.Key));
                    table.AppendChild(type);
                }
                root.PrependChild(table);
                root.SetAttribute(XmlFormat.TypeCacheAttribute, "true");
            }
            return m_doc;
        }

        private void WriteValue(XmlElement element, object value, Type declaredType)
        {
            if (value == null)
            {
                element.SetAttribute(XmlFormat.NullAttribute, "true");
                return;
            }

            Type type = WrittenType(value.GetType());
            Type expected = Nullable.GetUnderlyingType(declaredType) ?? declaredType;
            if (XmlFormat.IsSimple(type))
            {
                WriteType(element, type, expected);
                element.SetAttribute(XmlFormat.ValueAttribute, XmlFormat.Format(value));
                return;
            }

            bool isReference = !type.IsValueType;
            if (isReference)
            {
                if (m_options.UseGraphSerialization)
                {
                    if (m_written.TryGetValue(value, out Reference first))
                    {
                        if (first.Id < 0)
                        {
                            first.Id = m_nextId++;
                            first.Element.SetAttribute(XmlFormat.IdAttribute, XmlConvert.ToString(first.Id));
                        }
                        element.SetAttribute(XmlFormat.RefAttribute, XmlConvert.ToString(first.Id));
                        return;
                    }
                    m_written.Add(value, new Reference(element));
                }
                else if (!m_inProgress.Add(value))
                {
                    throw new InvalidOperationException($"A {type} refers back to itself; mark the root type with CustomXmlSerializationOptions using graph serialization.");
                }
            }

            try
            {
                WriteType(element, type, expected);
                if (value is Array array)
                {
                    if (array.Rank != 1)
                    {
                        throw new NotSupportedException($"Only one-dimensional arrays can be serialized, not {type}.");
                    }
                    WriteItems(element, array, type.GetElementType());
                }
                else if (value is IDictionary dictionary)
                {
                    Type[] types = XmlFormat.DictionaryTypes(type);
                    foreach (DictionaryEntry entry in dictionary)
                    {
                        XmlElement item = AppendElement(element, XmlFormat.ItemElement);
                        WriteValue(AppendElement(item, XmlFormat.KeyElement), entry.Key, types[0]);
                        WriteValue(AppendElement(item, XmlFormat.ValueElement), entry.Value, types[1]);
                    }
                }
                else if (value is IList list)
                {
                    WriteItems(element, list, XmlFormat.ListItemType(type));
                }
                else if (value is StringDictionary strings)
                {
                    foreach (DictionaryEntry entry in strings)
                    {
                        XmlElement item = AppendElement(element, XmlFormat.ItemElement);
                        WriteValue(AppendElement(item, XmlFormat.KeyElement), entry.Key, typeof(string));
                        WriteValue(AppendElement(item, XmlFormat.ValueElement), entry.Value, typeof(string));
                    }
                }
                else if (value is IEnumerable)
                {
                    throw new NotSupportedException($"{type} is a collection that is neither an array, a list nor a dictionary.");
                }
                else
                {
                    WriteMembers(element, value, type);
                }
            }
            finally
            {
                if (isReference && !m_options.UseGraphSerialization)
                {
                    m_inProgress.Remove(value);
                }
            }
        }

        private void WriteItems(XmlElement element, IEnumerable items, Type itemType)
        {
            foreach (object item in items)
            {
                WriteValue(AppendElement(element, XmlFormat.ItemElement), item, itemType);
            }
        }

        private void WriteMembers(XmlElement element, object value, Type type)
        {
            foreach (XmlMember member in XmlFormat.GetMembers(type))
            {
                object memberValue = member.GetValue(value);
                if (m_options.OmitDefaultValues && member.HasDefault && Equals(memberValue, member.DefaultValue))
                {
                    continue;
                }
                WriteValue(AppendElement(element, member.ElementName), memberValue, member.Type);
            }
        }

        private void WriteType(XmlElement element, Type type, Type expected)
        {
            if (type == expected)
            {
                return;
            }
            if (!m_options.UseTypeCache)
            {
                element.SetAttribute(XmlFormat.TypeAttribute, XmlFormat.TypeName(type));
                return;
            }
            if (!m_typeIds.TryGetValue(type, out int id))
            {
                id = m_typeIds.Count;
                m_typeIds.Add(type, id);
            }
            element.SetAttribute(XmlFormat.TypeIdAttribute, XmlConvert.ToString(id));
        }

        private XmlElement AppendElement(XmlElement parent, string name)
        {
            XmlElement child = m_doc.CreateElement(name);
            parent.AppendChild(child);
            return child;
        }

        /// <summary>
        /// First element written for an object; it gets an id once the object is met again.
        /// </summary>
        private sealed class Reference
        {
            internal Reference(XmlElement element)
            {
                Element = element;
            }

            internal XmlElement Element { get; }

            internal int Id { get; set; } = -1;
        }
    }
}
