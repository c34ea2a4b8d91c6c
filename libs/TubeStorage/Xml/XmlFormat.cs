/*
 * Holds the shared vocabulary of the custom XML format. This covers element and attribute names,
 * the text form of simple values and how it is read back, how types are named and found again, and
 * which members of an object are written. Format and Parse are paired per type, so a written value
 * reads back as the same value. GetMembers reflects over a type once and caches the result for
 * later calls, and each XmlMember wraps one member's reflection getter and setter.
 * ReferenceComparer gives identity equality to collections that must tell objects apart by
 * instance.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Serialization;

namespace TubeStorage.Xml
{
    /// <summary>
    /// Names and value formats shared by <see cref="CustomXmlSerializer"/> and
    /// <see cref="CustomXmlDeserializer"/>.
    /// </summary>
    internal static class XmlFormat
    {
        /// <summary>
        /// These names are part of the stored text. Renaming one means files that use the old name
        /// no longer match when read.
        /// </summary>
        internal const string VersionAttribute = "version";
        internal const string AssemblyVersionAttribute = "assemblyVersion";
        internal const string SoftwareVersionAttribute = "softwareVersion";
        internal const string TypeAttribute = "type";
        internal const string TypeIdAttribute = "typeid";
        internal const string TypeCacheAttribute = "typeCache";
        internal const string TypeCacheElement = "TypeCache";
        internal const string TypeEntryElement = "Type";
        internal const string NameAttribute = "name";
        internal const string IdAttribute = "id";
        internal const string RefAttribute = "ref";
        internal const string NullAttribute = "null";
        internal const string ValueAttribute = "value";
        internal const string ItemElement = "Item";
        internal const string KeyElement = "Key";
        internal const string ValueElement = "Value";

        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        /// <summary>
        /// Per-type cache of member lists, filled by GetMembers and usable from several threads at
        /// once.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, XmlMember[]> s_members = new ConcurrentDictionary<Type, XmlMember[]>();

        /// <summary>
        /// Types written as one <c>value</c> attribute.
        /// </summary>
        internal static bool IsSimple(Type type)
        {
            // IsPrimitive covers bool, char and the built-in numeric types. decimal is not
            // primitive, so it is listed on its own.
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) ||
                   type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid) || type == typeof(Version);
        }

        internal static string Format(object value)
        {
            // Cases are tried in order. Enum must come before IFormattable because enums implement
            // it too, and they must be written by name.
            switch (value)
            {
                case string text:
                    return text;
                case bool flag:
                    return flag ? "true" : "false";
                case char character:
                    // A char is written as its code, e.g. 'A' as "65", so characters that XML text
                    // cannot hold still fit in an attribute.
                    return ((int)character).ToString(Invariant);
                case float single:
                    // "R" writes enough digits for Parse to get back exactly the same value.
                    return single.ToString("R", Invariant);
                case double number:
                    return number.ToString("R", Invariant);
                case DateTime time:
                    // The round-trip format "o" keeps the DateTimeKind, which Parse restores with
                    // RoundtripKind.
                    return time.ToString("o", Invariant);
                case TimeSpan span:
                    return span.ToString("c", Invariant);
                case Enum enumValue:
                    // Writes the name, or comma-separated names for flag combinations, which
                    // Enum.Parse accepts.
                    return enumValue.ToString();
                case IFormattable formattable:
                    // decimal, the integer types and Guid end up here with the invariant culture,
                    // so separators never depend on the machine.
                    return formattable.ToString(null, Invariant);
                default:
                    return value.ToString();
            }
        }

        internal static object Parse(Type type, string text)
        {
            try
            {
                if (type == typeof(string))
                {
                    // The text is returned untouched, null included. The branches below mirror
                    // Format type by type.
                    return text;
                }
                if (type.IsEnum)
                {
                    return Enum.Parse(type, text);
                }
                if (type == typeof(bool))
                {
                    // XmlConvert reads "true" and "false", and also "1" and "0".
                    return XmlConvert.ToBoolean(text);
                }
                if (type == typeof(char))
                {
                    return (char)int.Parse(text, Invariant);
                }
                if (type == typeof(DateTime))
                {
                    return DateTime.Parse(text, Invariant, DateTimeStyles.RoundtripKind);
                }
                if (type == typeof(TimeSpan))
                {
                    return TimeSpan.ParseExact(text, "c", Invariant);
                }
                if (type == typeof(Guid))
                {
                    return Guid.Parse(text);
                }
                if (type == typeof(Version))
                {
                    return Version.Parse(text);
                }
                // Handles the remaining numeric types and decimal, read with the invariant
                // culture.
                return Convert.ChangeType(text, type, Invariant);
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is ArgumentException)
            {
                // Bad text in a file surfaces as InvalidDataException naming the text and the
                // target type, with the original error inside.
                throw new InvalidDataException($"'{text}' is not a valid {type}.", ex);
            }
        }

        /// <summary>
        /// Type name as written: full name and assembly name without version.
        /// </summary>
        internal static string TypeName(Type type)
        {
            // Leaving out the version, culture and key lets a stored name resolve against any
            // version of the assembly. Example: class Ns.Foo in assembly Lib is written as
            // "Ns.Foo, Lib".
            return type.FullName + ", " + type.Assembly.GetName().Name;
        }

        internal static Type ResolveType(string name)
        {
            // Passing false makes a failed lookup return null instead of throwing, so the search
            // below can run.
            Type type = Type.GetType(name, false);
            if (type != null)
            {
                return type;
            }
            // Without its assembly (or with one that is not found by name) look in the loaded ones.
            string fullName = name;
            // Finds the first comma outside square brackets, which separates the type from its
            // assembly, so commas inside generic arguments are skipped. Example: "Ns.Pair`2[[A,
            // X],[B, Y]], Lib" gives "Ns.Pair`2[[A, X],[B, Y]]".
            int depth = 0;
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];
                if (c == '[')
                {
                    depth++;
                }
                else if (c == ']')
                {
                    depth--;
                }
                else if (c == ',' && depth == 0)
                {
                    fullName = name.Substring(0, i);
                    break;
                }
            }
            // Only assemblies already loaded in the domain are searched, and the first match wins.
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(fullName, false);
                if (type != null)
                {
                    return type;
                }
            }
            throw new InvalidDataException($"Type '{name}' cannot be found.");
        }

        /// <summary>
        /// Element type of a list: T of IList&lt;T&gt;, otherwise object.
        /// </summary>
        internal static Type ListItemType(Type listType)
        {
            Type generic = FindGeneric(listType, typeof(IList<>));
            // A list without IList<T>, such as ArrayList, gets object items.
            return generic != null ? generic.GetGenericArguments()[0] : typeof(object);
        }

        /// <summary>
        /// Key and value types of a dictionary: those of IDictionary&lt;K,V&gt;, otherwise object.
        /// </summary>
        internal static Type[] DictionaryTypes(Type dictionaryType)
        {
            Type generic = FindGeneric(dictionaryType, typeof(IDictionary<,>));
            return generic != null ? generic.GetGenericArguments() : new[] { typeof(object), typeof(object) };
        }

        private static Type FindGeneric(Type type, Type definition)
        {
            // Only interfaces the type implements are searched, and the first match is used.
            return type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == definition);
        }

        /// <summary>
        /// Members written for <paramref name="type"/>, base class members first: public fields,
        /// public properties with a getter and any setter, and non-public fields and properties
        /// marked <see cref="XmlSerializeNonPublicAttribute"/>. Members marked
        /// <see cref="XmlIgnoreAttribute"/>, get-only properties, indexers, read-only fields and
        /// delegates are left out. A member hidden or overridden in a derived class appears once.
        /// </summary>
        internal static XmlMember[] GetMembers(Type type)
        {
            // When threads race, GetOrAdd may run CollectMembers more than once for a type, but
            // only one array is kept. All callers share that array, so it must not be changed.
            return s_members.GetOrAdd(type, CollectMembers);
        }

        private static XmlMember[] CollectMembers(Type type)
        {
            const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            var levels = new List<List<XmlMember>>();
            // Holds names taken or ignored by a more derived level; a base member with one of
            // these names is skipped.
            var names = new HashSet<string>();
            // The walk runs from the given type towards its root, so derived declarations are seen
            // before base ones. object and ValueType add nothing.
            for (Type level = type; level != null && level != typeof(object) && level != typeof(ValueType); level = level.BaseType)
            {
                var members = new List<XmlMember>();
                foreach (FieldInfo field in level.GetFields(Declared))
                {
                    // Constants and readonly fields are never written. The same goes for
                    // compiler-generated fields such as auto-property backing fields, and for
                    // delegate fields, including those behind field-like events.
                    if (field.IsLiteral || field.IsInitOnly || field.IsDefined(typeof(CompilerGeneratedAttribute), false) ||
                        typeof(Delegate).IsAssignableFrom(field.FieldType) || names.Contains(field.Name))
                    {
                        continue;
                    }
                    if (field.IsDefined(typeof(XmlIgnoreAttribute), true))
                    {
                        // Recording the name leaves a same-named base member out as well.
                        names.Add(field.Name);
                        continue;
                    }
                    // A non-public field without the attribute records no name, so a same-named
                    // base member can still be written.
                    if (field.IsPublic || field.IsDefined(typeof(XmlSerializeNonPublicAttribute), true))
                    {
                        names.Add(field.Name);
                        members.Add(new XmlMember(field, field.FieldType, field.GetValue, field.SetValue));
                    }
                }
                foreach (PropertyInfo property in level.GetProperties(Declared))
                {
                    // XmlIgnore is checked first: the signature of an ignored property is not
                    // read, so it may name a type that does not load here (WPF under Mono).
                    if (property.IsDefined(typeof(XmlIgnoreAttribute), true))
                    {
                        names.Add(property.Name);
                        continue;
                    }
                    // Indexers are skipped, and so are names a derived level already took.
                    if (property.GetIndexParameters().Length > 0 || names.Contains(property.Name))
                    {
                        continue;
                    }
                    MethodInfo getter = property.GetGetMethod(true);
                    MethodInfo setter = property.GetSetMethod(true);
                    // Both accessors must exist, at any visibility. A get-only property is left
                    // out, while one with a private setter is written.
                    if (getter == null || setter == null)
                    {
                        continue;
                    }
                    // Visibility is judged by the getter alone.
                    if (getter.IsPublic || property.IsDefined(typeof(XmlSerializeNonPublicAttribute), true))
                    {
                        names.Add(property.Name);
                        members.Add(new XmlMember(property, property.PropertyType, property.GetValue, property.SetValue));
                    }
                }
                levels.Add(members);
            }
            // Levels were gathered derived first, so reversing puts base members first. Example:
            // for B : A, where A declares X and B declares Y, the result is X, Y.
            levels.Reverse();
            return levels.SelectMany(l => l).ToArray();
        }
    }

    /// <summary>
    /// One written field or property.
    /// </summary>
    internal sealed class XmlMember
    {
        private readonly Func<object, object> m_get;
        private readonly Action<object, object> m_set;

        internal XmlMember(MemberInfo member, Type type, Func<object, object> get, Action<object, object> set)
        {
            Name = member.Name;
            // Characters that are not allowed in an XML name are escaped, so every member name
            // gives a valid element name.
            ElementName = XmlConvert.EncodeLocalName(member.Name);
            Type = type;
            m_get = get;
            m_set = set;
            var defaultValue = (DefaultValueAttribute)member.GetCustomAttributes(typeof(DefaultValueAttribute), true).FirstOrDefault();
            // HasDefault tells a missing attribute apart from a default of null.
            HasDefault = defaultValue != null;
            DefaultValue = defaultValue?.Value;
        }

        internal string Name { get; }

        internal string ElementName { get; }

        internal Type Type { get; }

        internal bool HasDefault { get; }

        internal object DefaultValue { get; }

        internal object GetValue(object target)
        {
            // Calls the getter passed in, so every read goes through reflection.
            return m_get(target);
        }

        internal void SetValue(object target, object value)
        {
            m_set(target, value);
        }
    }

    /// <summary>
    /// Compares objects by reference.
    /// </summary>
    internal sealed class ReferenceComparer : IEqualityComparer<object>
    {
        internal static readonly ReferenceComparer Instance = new ReferenceComparer();

        /// <summary>
        /// new hides the static Object.Equals(object, object); this instance method is the one the
        /// interface uses.
        /// </summary>
        public new bool Equals(object x, object y)
        {
            // Two distinct objects that compare equal by their own Equals stay separate keys.
            return ReferenceEquals(x, y);
        }

        public int GetHashCode(object obj)
        {
            // Identity hash that ignores any GetHashCode override, matching Equals above.
            return RuntimeHelpers.GetHashCode(obj);
        }
    }
}
