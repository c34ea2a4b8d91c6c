using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Text;
using System.IO;
using System.Reflection;
using System.Xml;

namespace TubeStorage.Xml
{
    /// <summary>
    /// Reads documents written by <see cref="CustomXmlSerializer"/>. Members the document holds
    /// but the type no longer has are skipped; members the document lacks keep the values the
    /// constructor gave.
    /// </summary>
    public sealed class CustomXmlDeserializer
    {
        private static readonly XmlReaderSettings ReaderSettings = new XmlReaderSettings
        {
            DtdProcessing = DtdProcessing.Prohibit,
            IgnoreComments = true,
            IgnoreWhitespace = true,
            XmlResolver = null,
        };

        private static readonly Dictionary<string, Type> s_standardTypeMap = new Dictionary<string, Type>();

        /// <summary>
        /// Types to read in place of the types a document names, by the name as written or by the
        /// name without assembly names ("TubeBase.nqShape",
        /// "System.Collections.Generic.List`1[[TubeBase.nqShape]]"): renamed or moved types, or a
        /// subtype that also takes members an old document holds. Null when no mapping is set up;
        /// the settings update sets it for its run and clears it afterwards. It is looked at
        /// before the standard mappings.
        /// </summary>
        public static Dictionary<string, Type> typeMap;

        private readonly Dictionary<int, Type> m_typeCache = new Dictionary<int, Type>();
        private readonly Dictionary<int, object> m_objects = new Dictionary<int, object>();

        private CustomXmlDeserializer()
        {
        }

        /// <summary>
        /// Reads the object stored in the file <paramref name="path"/>.
        /// </summary>
        /// <exception cref="NotSupportedException">The file holds a newer object version than
        /// <paramref name="maxSupportedVersion"/>.</exception>
        public static T DeserializeTypeFile<T>(string path, int maxSupportedVersion)
        {
            return DeserializeTypeFile<T>(path, maxSupportedVersion, null);
        }

        /// <summary>
        /// Reads the object stored in the file <paramref name="path"/>, creating it with the
        /// constructor that takes <paramref name="ctorArgs"/> (null or empty: the parameterless
        /// one, which may be non-public).
        /// </summary>
        /// <exception cref="NotSupportedException">The file holds a newer object version than
        /// <paramref name="maxSupportedVersion"/>.</exception>
        public static T DeserializeTypeFile<T>(string path, int maxSupportedVersion, object[] ctorArgs)
        {
            var doc = new XmlDocument();
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (XmlReader reader = XmlReader.Create(stream, ReaderSettings))
            {
                doc.Load(reader);
            }
            XmlElement root = doc.DocumentElement;
            if (root == null)
            {
                throw new InvalidDataException($"{path} holds no document element.");
            }

            string versionText = root.GetAttribute(XmlFormat.VersionAttribute);
            int version = versionText.Length == 0 ? 0 : ParseInt(versionText);
            if (version > maxSupportedVersion)
            {
                throw new NotSupportedException($"{path} holds version {version} of '{XmlConvert.DecodeName(root.LocalName)}'; this software reads versions up to {maxSupportedVersion}.");
            }

            var deserializer = new CustomXmlDeserializer();
            deserializer.LoadTypeCache(root);
            return (T)deserializer.ReadValue(root, typeof(T), ctorArgs);
        }

        /// <summary>
        /// Version of the assembly that defined the stored object's type when it was written;
        /// <see cref="ObjectVersion.Zero"/> if the file does not record one.
        /// </summary>
        public static ObjectVersion GetObjectVersion(string directory, string fileName)
        {
            return ObjectVersion.Parse(ReadRootAttribute(directory, fileName, XmlFormat.AssemblyVersionAttribute));
        }

        /// <summary>
        /// Version of the software that wrote the file; <see cref="ObjectVersion.Zero"/> if the
        /// file does not record one.
        /// </summary>
        public static ObjectVersion GetSoftwareVersion(string directory, string fileName)
        {
            return ObjectVersion.Parse(ReadRootAttribute(directory, fileName, XmlFormat.SoftwareVersionAttribute));
        }

        private static string ReadRootAttribute(string directory, string fileName, string attribute)
        {
            using (var stream = new FileStream(Path.Combine(directory, fileName), FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (XmlReader reader = XmlReader.Create(stream, ReaderSettings))
            {
                reader.MoveToContent();
                return reader.GetAttribute(attribute);
            }
        }

        /// <summary>
        /// Maps, for every document the program reads, the type name
        /// <paramref name="typeName"/> (without assembly names) to <paramref name="type"/>;
        /// a later mapping of the same name replaces an earlier one.
        /// </summary>
        public static void AddStandardTypeMapping(string typeName, Type type)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                throw new ArgumentException("The type name must not be empty.", nameof(typeName));
            }
            lock (s_standardTypeMap)
            {
                s_standardTypeMap[WithoutAssemblyNames(typeName)] = type ?? throw new ArgumentNullException(nameof(type));
            }
        }

        /// <summary>
        /// The type a document's type name stands for: a mapping of <see cref="typeMap"/>, then a
        /// standard mapping, then the type of that name.
        /// </summary>
        private static Type ResolveType(string name)
        {
            string bare = WithoutAssemblyNames(name);
            Dictionary<string, Type> map = typeMap;
            if (map != null && (map.TryGetValue(name, out Type mapped) || map.TryGetValue(bare, out mapped)))
            {
                return mapped;
            }
            lock (s_standardTypeMap)
            {
                if (s_standardTypeMap.TryGetValue(bare, out mapped))
                {
                    return mapped;
                }
            }
            return XmlFormat.ResolveType(name);
        }

        /// <summary>
        /// A type name without its assembly names, also those of generic arguments:
        /// "List`1[[A.B, Asm, Version=1.0.0.0]], mscorlib" gives "List`1[[A.B]]".
        /// </summary>
        internal static string WithoutAssemblyNames(string name)
        {
            // A comma outside brackets, or inside the brackets of one generic argument (even
            // depth), starts an assembly name, which runs to the bracket closing that depth. Other
            // commas separate generic arguments or array ranks.
            var result = new StringBuilder(name.Length);
            int depth = 0;
            bool skipping = false;
            foreach (char c in name)
            {
                if (c == ']')
                {
                    skipping = false;
                    depth--;
                }
                else if (skipping)
                {
                    continue;
                }
                else if (c == '[')
                {
                    depth++;
                }
                else if (c == ',' && depth % 2 == 0)
                {
                    skipping = true;
                    continue;
                }
                result.Append(c);
            }
            return result.ToString().Trim();
        }

        private void LoadTypeCache(XmlElement root)
        {
            if (root.GetAttribute(XmlFormat.TypeCacheAttribute) != "true")
            {
                return;
            }
            XmlElement table = root[XmlFormat.TypeCacheElement];
            if (table == null)
            {
                throw new InvalidDataException("The document announces a type cache but holds none.");
            }
            foreach (XmlElement entry in Elements(table))
            {
                m_typeCache[ParseInt(entry.GetAttribute(XmlFormat.IdAttribute))] = ResolveType(entry.GetAttribute(XmlFormat.NameAttribute));
            }
            root.RemoveChild(table);
        }

        private object ReadValue(XmlElement element, Type declaredType, object[] ctorArgs = null)
        {
            if (element.GetAttribute(XmlFormat.NullAttribute) == "true")
            {
                return null;
            }
            string reference = element.GetAttribute(XmlFormat.RefAttribute);
            if (reference.Length > 0)
            {
                if (!m_objects.TryGetValue(ParseInt(reference), out object known))
                {
                    throw new InvalidDataException($"Element '{element.Name}' refers to unknown object {reference}.");
                }
                return known;
            }

            Type expected = Nullable.GetUnderlyingType(declaredType) ?? declaredType;
            Type type = ReadType(element) ?? expected;
            if (!expected.IsAssignableFrom(type))
            {
                throw new InvalidDataException($"Element '{element.Name}' holds a {type}, which is no {expected}.");
            }
            if (XmlFormat.IsSimple(type))
            {
                return XmlFormat.Parse(type, element.GetAttribute(XmlFormat.ValueAttribute));
            }

            if (type.IsArray)
            {
                Type itemType = type.GetElementType();
                List<XmlElement> items = Elements(element);
                Array array = Array.CreateInstance(itemType, items.Count);
                Register(element, array);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(ReadValue(items[i], itemType), i);
                }
                return array;
            }

            object obj = CreateInstance(type, ctorArgs);
            if (!type.IsValueType)
            {
                Register(element, obj);
            }
            if (obj is IDictionary dictionary)
            {
                Type[] types = XmlFormat.DictionaryTypes(type);
                dictionary.Clear();
                foreach (XmlElement item in Elements(element))
                {
                    XmlElement key = item[XmlFormat.KeyElement];
                    XmlElement value = item[XmlFormat.ValueElement];
                    if (key == null || value == null)
                    {
                        throw new InvalidDataException($"A dictionary item of '{element.Name}' lacks its key or value.");
                    }
                    dictionary[ReadValue(key, types[0])] = ReadValue(value, types[1]);
                }
            }
            else if (obj is IList list)
            {
                Type itemType = XmlFormat.ListItemType(type);
                list.Clear();
                foreach (XmlElement item in Elements(element))
                {
                    list.Add(ReadValue(item, itemType));
                }
            }
            else if (obj is StringDictionary strings)
            {
                strings.Clear();
                foreach (XmlElement item in Elements(element))
                {
                    XmlElement key = item[XmlFormat.KeyElement];
                    XmlElement value = item[XmlFormat.ValueElement];
                    if (key == null || value == null)
                    {
                        throw new InvalidDataException($"A dictionary item of '{element.Name}' lacks its key or value.");
                    }
                    strings[(string)ReadValue(key, typeof(string))] = (string)ReadValue(value, typeof(string));
                }
            }
            else
            {
                ReadMembers(element, obj, type);
            }
            return obj;
        }

        private void ReadMembers(XmlElement element, object obj, Type type)
        {
            var members = new Dictionary<string, XmlMember>();
            foreach (XmlMember member in XmlFormat.GetMembers(type))
            {
                members[member.ElementName] = member;
            }

            var custom = obj as ICustomDeserializable;
            if (custom != null)
            {
                custom.IsDeserializing = true;
            }
            try
            {
                foreach (XmlElement child in Elements(element))
                {
                    if (!members.TryGetValue(child.LocalName, out XmlMember member))
                    {
                        continue;
                    }
                    object value = ReadValue(child, member.Type);
                    try
                    {
                        member.SetValue(obj, value);
                    }
                    catch (Exception ex) when (ex is TargetInvocationException || ex is ArgumentException)
                    {
                        Exception cause = ex.InnerException ?? ex;
                        throw new InvalidDataException($"{type}.{member.Name} cannot be set: {cause.Message}", cause);
                    }
                }
            }
            finally
            {
                if (custom != null)
                {
                    custom.IsDeserializing = false;
                }
            }
        }

        private Type ReadType(XmlElement element)
        {
            string typeId = element.GetAttribute(XmlFormat.TypeIdAttribute);
            if (typeId.Length > 0)
            {
                if (!m_typeCache.TryGetValue(ParseInt(typeId), out Type cached))
                {
                    throw new InvalidDataException($"Element '{element.Name}' names unknown type id {typeId}.");
                }
                return cached;
            }
            string typeName = element.GetAttribute(XmlFormat.TypeAttribute);
            return typeName.Length > 0 ? ResolveType(typeName) : null;
        }

        private void Register(XmlElement element, object obj)
        {
            string id = element.GetAttribute(XmlFormat.IdAttribute);
            if (id.Length > 0)
            {
                m_objects[ParseInt(id)] = obj;
            }
        }

        private static object CreateInstance(Type type, object[] ctorArgs)
        {
            const BindingFlags Constructors = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            if (ctorArgs != null && ctorArgs.Length > 0)
            {
                return Activator.CreateInstance(type, Constructors, null, ctorArgs, CultureInfo.InvariantCulture);
            }
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            if (type.IsAbstract || type.IsInterface)
            {
                throw new InvalidDataException($"{type} is abstract and the document names no concrete type.");
            }
            ConstructorInfo ctor = type.GetConstructor(Constructors, null, Type.EmptyTypes, null);
            if (ctor == null)
            {
                throw new MissingMethodException($"{type} needs a parameterless constructor to be deserialized.");
            }
            return ctor.Invoke(null);
        }

        private static List<XmlElement> Elements(XmlElement parent)
        {
            var result = new List<XmlElement>();
            foreach (XmlNode node in parent.ChildNodes)
            {
                if (node is XmlElement child)
                {
                    result.Add(child);
                }
            }
            return result;
        }

        private static int ParseInt(string text)
        {
            if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value))
            {
                throw new InvalidDataException($"'{text}' is not a valid number.");
            }
            return value;
        }
    }
}
