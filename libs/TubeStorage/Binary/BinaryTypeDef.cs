using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using NLog;

namespace TubeStorage.Binary
{
    /// <summary>
    /// Registry of the binary types and their ids, and the type-tagged reader and writer built on
    /// it. The ids are part of stored data.
    /// </summary>
    /// <remarks>
    /// Record layout (little endian, as <see cref="BinaryWriter"/> writes):
    /// <code>
    /// int32 id                      -1 = null
    /// object: int16 version, int32 length, payload (the object's BinaryWrite, length bytes)
    /// array:  int32 count, count records (each element tagged with its own id)
    /// </code>
    /// A reader gets the stored version as object version. Bytes of the payload it does not read
    /// are skipped; reading beyond the payload is an error.
    /// </remarks>
    public sealed class BinaryTypeDef : IBinaryTypeIO
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        private const int NullId = -1;

        private readonly object m_lock = new object();
        private readonly Dictionary<int, Type> m_types = new Dictionary<int, Type>();
        private readonly Dictionary<Type, int> m_ids = new Dictionary<Type, int>();

        private BinaryTypeDef()
        {
        }

        /// <summary>
        /// The library-wide registry.
        /// </summary>
        public static BinaryTypeDef Instance { get; } = new BinaryTypeDef();

        /// <summary>
        /// Registers <paramref name="type"/> under <paramref name="id"/>. The type must implement
        /// <see cref="IBinaryAccess"/> or be a one-dimensional array. Registering the same pair
        /// again does nothing; another type for a used id, or another id for a registered type,
        /// throws.
        /// </summary>
        public void RegisterType(Type type, int id)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }
            if (id < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(id), id, "Type ids must not be negative.");
            }
            bool isArray = type.IsArray && type.GetArrayRank() == 1;
            if (!isArray && !typeof(IBinaryAccess).IsAssignableFrom(type))
            {
                throw new ArgumentException($"{type} neither implements IBinaryAccess nor is a one-dimensional array.", nameof(type));
            }
            lock (m_lock)
            {
                if (m_types.TryGetValue(id, out Type known))
                {
                    if (known == type)
                    {
                        return;
                    }
                    throw new ArgumentException($"Type id {id} is taken by {known}; it cannot be given to {type}.", nameof(id));
                }
                if (m_ids.TryGetValue(type, out int knownId))
                {
                    throw new ArgumentException($"{type} is registered with id {knownId}; it cannot also have id {id}.", nameof(type));
                }
                m_types.Add(id, type);
                m_ids.Add(type, id);
            }
            log.Debug("Binary type {0} registered with id {1}", type, id);
        }

        /// <summary>
        /// Writes <paramref name="value"/> as a tagged record.
        /// </summary>
        /// <returns>Bytes written.</returns>
        public int BinaryWrite(BinaryWriter writer, object value)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }
            if (value == null)
            {
                writer.Write(NullId);
                return 4;
            }

            Type type = (value as IFullTyped)?.FullType ?? value.GetType();
            int id = GetId(type);
            writer.Write(id);

            if (value is Array array)
            {
                writer.Write(array.Length);
                int written = 8;
                foreach (object element in array)
                {
                    written += BinaryWrite(writer, element);
                }
                return written;
            }

            var access = (IBinaryAccess)value;
            byte[] payload = BinaryPayload.Capture(w => access.BinaryWrite(this, w));
            writer.Write(access.Version);
            writer.Write(payload.Length);
            writer.Write(payload);
            return 10 + payload.Length;
        }

        /// <summary>
        /// Reads one tagged record and returns the object it holds, created as its registered type.
        /// </summary>
        public dynamic BinaryRead(BinaryReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }
            int id = reader.ReadInt32();
            if (id == NullId)
            {
                return null;
            }

            Type type = GetType(id);
            if (type.IsArray)
            {
                int count = reader.ReadInt32();
                if (count < 0)
                {
                    throw new InvalidDataException($"Negative length {count} for an array of type id {id}.");
                }
                Type elementType = type.GetElementType();
                Array array = Array.CreateInstance(elementType, count);
                for (int i = 0; i < count; i++)
                {
                    object element = BinaryRead(reader);
                    if (element != null && !elementType.IsInstanceOfType(element))
                    {
                        throw new InvalidDataException($"Element {i} of {type} is a {element.GetType()}.");
                    }
                    array.SetValue(element, i);
                }
                return array;
            }

            short version = reader.ReadInt16();
            int length = reader.ReadInt32();
            var result = (IBinaryAccess)CreateInstance(type);
            BinaryPayload.ReadExactly(reader, length, type.FullName, r => result.BinaryRead(this, r, version));
            return result;
        }

        internal int GetId(Type type)
        {
            lock (m_lock)
            {
                if (m_ids.TryGetValue(type, out int id))
                {
                    return id;
                }
            }
            throw new InvalidOperationException($"{type} is not registered with BinaryTypeDef.");
        }

        private Type GetType(int id)
        {
            lock (m_lock)
            {
                if (m_types.TryGetValue(id, out Type type))
                {
                    return type;
                }
            }
            throw new InvalidDataException($"Unknown binary type id {id}.");
        }

        private static object CreateInstance(Type type)
        {
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor == null && !type.IsValueType)
            {
                throw new MissingMethodException($"{type} needs a parameterless constructor to be read from binary data.");
            }
            return ctor != null ? ctor.Invoke(null) : Activator.CreateInstance(type);
        }
    }
}
