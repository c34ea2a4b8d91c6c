using System;
using System.IO;

namespace TubeStorage.Binary
{
    /// <summary>
    /// A stream of tagged objects (<see cref="BinaryTypeDef"/> records) behind a short header, as
    /// the parameters of remote commands travel between processes: the sender calls
    /// <see cref="WriteStart"/> and writes its objects, the receiver calls <see cref="ReadStart"/>
    /// and reads them in the same order.
    /// </summary>
    /// <remarks>
    /// Header: uint32 magic "TBIO", uint16 layout version; then the records as
    /// <see cref="BinaryTypeDef"/> writes them.
    /// </remarks>
    public class BinaryTypeIO
    {
        private const uint StreamMagic = 0x4F494254;
        private const ushort StreamVersion = 1;

        private readonly BinaryTypeDef m_types;

        /// <summary>
        /// Reads and writes the types registered in <paramref name="types"/>.
        /// </summary>
        public BinaryTypeIO(BinaryTypeDef types)
        {
            m_types = types ?? throw new ArgumentNullException(nameof(types));
        }

        /// <summary>
        /// Writes the header that <see cref="ReadStart"/> expects.
        /// </summary>
        public void WriteStart(BinaryWriter writer)
        {
            writer.Write(StreamMagic);
            writer.Write(StreamVersion);
        }

        /// <summary>
        /// Reads the header; throws when the stream does not start with one of this layout.
        /// </summary>
        public void ReadStart(BinaryReader reader)
        {
            uint magic = reader.ReadUInt32();
            ushort version = reader.ReadUInt16();
            if (magic != StreamMagic || version != StreamVersion)
            {
                throw new InvalidDataException($"Not a binary object stream of version {StreamVersion} (magic 0x{magic:X8}, version {version}).");
            }
        }

        /// <summary>
        /// Writes <paramref name="value"/> as a tagged record; returns the bytes written.
        /// </summary>
        public int WriteObject(BinaryWriter writer, object value)
        {
            return m_types.BinaryWrite(writer, value);
        }

        /// <summary>
        /// Reads the next record into <paramref name="target"/>, which keeps its identity, so
        /// whoever holds it sees the values sent; throws when the record is of another type.
        /// </summary>
        public T ReadObject<T>(BinaryReader reader, T target) where T : IBinaryAccess
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }
            Type type = (target as IFullTyped)?.FullType ?? target.GetType();
            int expected = m_types.GetId(type);
            int id = reader.ReadInt32();
            if (id != expected)
            {
                throw new InvalidDataException($"Expected a record of {type} (type id {expected}), found type id {id}.");
            }
            short version = reader.ReadInt16();
            int length = reader.ReadInt32();
            BinaryPayload.ReadExactly(reader, length, type.FullName, r => target.BinaryRead(m_types, r, version));
            return target;
        }
    }
}
