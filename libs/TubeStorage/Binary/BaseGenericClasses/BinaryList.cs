using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace TubeStorage.Binary.BaseGenericClasses
{
    /// <summary>
    /// List of binary elements that stores itself in binary form and counts local changes for
    /// remote readers.
    /// </summary>
    /// <remarks>
    /// Layout:
    /// <code>
    /// int32 remote update bit (-1 = none)
    /// int32 count
    /// int16 element version
    /// int32 element size      bytes per element, or -1: each element is preceded by its int32 length
    /// elements
    /// </code>
    /// Element version and fixed size come from a new <typeparamref name="T"/>. The stored size is
    /// what the elements actually write, so a reader of an older layout skips the bytes it does
    /// not know.
    /// </remarks>
    public class BinaryList<T> : List<T>, IBinaryAccess, IFullTyped where T : IBinaryAccess, new()
    {
        private const int HeaderSize = 4 + 4 + 2 + 4;

        private int m_remoteUpdateBit = -1;
        private int m_localChanges;

        /// <summary>
        /// Empty list without a remote update bit.
        /// </summary>
        public BinaryList() : base()
        {
        }

        /// <summary>
        /// Empty list with room for <paramref name="capacity"/> elements, without a remote update
        /// bit.
        /// </summary>
        public BinaryList(int capacity) : base(capacity)
        {
        }

        /// <summary>
        /// Empty list with room for <paramref name="capacity"/> elements that reports its changes
        /// in bit <paramref name="remoteUpdateBit"/> (0..63) of <see cref="GetRemoteMask"/>.
        /// </summary>
        public BinaryList(int capacity, int remoteUpdateBit) : base(capacity)
        {
            if (remoteUpdateBit < 0 || remoteUpdateBit > 63)
            {
                throw new ArgumentOutOfRangeException(nameof(remoteUpdateBit), remoteUpdateBit, "The remote update bit must be 0..63.");
            }
            m_remoteUpdateBit = remoteUpdateBit;
        }

        /// <summary>
        /// The type the list is tagged with in binary data; the concrete list type unless a
        /// derived list names another.
        /// </summary>
        public virtual Type FullType => GetType();

        /// <summary>
        /// Layout version of the list itself.
        /// </summary>
        public virtual short Version
        {
            get { return 0; }
            set { }
        }

        /// <summary>
        /// Always false: the size depends on the element count.
        /// </summary>
        public virtual bool IsFixedSize => false;

        /// <summary>
        /// Always -1, see <see cref="IsFixedSize"/>.
        /// </summary>
        public virtual int StorageSize => -1;

        /// <summary>
        /// Counts one local change.
        /// </summary>
        public void IncrementLocalChanges()
        {
            Interlocked.Increment(ref m_localChanges);
        }

        /// <summary>
        /// Forgets the counted local changes.
        /// </summary>
        public void ResetLocalChanges()
        {
            Interlocked.Exchange(ref m_localChanges, 0);
        }

        /// <summary>
        /// The remote update bit (<c>1L &lt;&lt; remoteUpdateBit</c>) while local changes were
        /// counted since the last <see cref="ResetLocalChanges"/>, otherwise 0. A list without a
        /// remote update bit always returns 0. Reading the mask does not reset it.
        /// </summary>
        public long GetRemoteMask()
        {
            if (m_remoteUpdateBit < 0 || Volatile.Read(ref m_localChanges) == 0)
            {
                return 0;
            }
            return 1L << m_remoteUpdateBit;
        }

        /// <summary>
        /// Replaces the content with the stored elements and takes over the stored remote update
        /// bit.
        /// </summary>
        /// <returns>Bytes read.</returns>
        public virtual int BinaryRead(IBinaryTypeIO io, BinaryReader reader, short aObjectVersion)
        {
            int remoteUpdateBit = reader.ReadInt32();
            int count = reader.ReadInt32();
            short elementVersion = reader.ReadInt16();
            int elementSize = reader.ReadInt32();
            if (count < 0 || remoteUpdateBit < -1 || remoteUpdateBit > 63)
            {
                throw new InvalidDataException($"{GetType()}: invalid list header (count {count}, update bit {remoteUpdateBit}).");
            }

            var elements = new T[count];
            int read = HeaderSize;
            if (elementSize >= 0)
            {
                long blockSize = (long)count * elementSize;
                if (blockSize > int.MaxValue)
                {
                    throw new InvalidDataException($"{GetType()}: {count} elements of {elementSize} bytes are too large.");
                }
                BinaryPayload.ReadExactly(reader, (int)blockSize, typeof(T).FullName, r =>
                {
                    Stream stream = r.BaseStream;
                    for (int i = 0; i < count; i++)
                    {
                        var element = new T();
                        element.BinaryRead(io, r, elementVersion);
                        long end = (long)(i + 1) * elementSize;
                        if (stream.Position > end)
                        {
                            throw new InvalidDataException($"{typeof(T)} reads more than its {elementSize} stored bytes.");
                        }
                        stream.Position = end;
                        elements[i] = element;
                    }
                });
                read += (int)blockSize;
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    int length = reader.ReadInt32();
                    var element = new T();
                    BinaryPayload.ReadExactly(reader, length, typeof(T).FullName, r => element.BinaryRead(io, r, elementVersion));
                    elements[i] = element;
                    read += 4 + length;
                }
            }

            Clear();
            AddRange(elements);
            m_remoteUpdateBit = remoteUpdateBit;
            return read;
        }

        /// <summary>
        /// Writes the remote update bit and the elements.
        /// </summary>
        /// <returns>Bytes written.</returns>
        /// <exception cref="InvalidDataException">Elements of a fixed-size type wrote different sizes.</exception>
        public virtual int BinaryWrite(IBinaryTypeIO io, BinaryWriter writer)
        {
            var prototype = new T();
            bool fixedSize = prototype.IsFixedSize;
            T[] elements = ToArray();
            int elementSize = fixedSize ? Math.Max(prototype.StorageSize, 0) : -1;

            byte[] block;
            using (var stream = new MemoryStream(fixedSize ? elements.Length * Math.Max(elementSize, 1) : 256))
            {
                using (var elementWriter = new BinaryWriter(stream, BinaryPayload.Encoding, true))
                {
                    for (int i = 0; i < elements.Length; i++)
                    {
                        if (fixedSize)
                        {
                            long start = stream.Position;
                            elements[i].BinaryWrite(io, elementWriter);
                            elementWriter.Flush();
                            int size = (int)(stream.Position - start);
                            if (i == 0)
                            {
                                elementSize = size;
                            }
                            else if (size != elementSize)
                            {
                                throw new InvalidDataException($"{typeof(T)} has a fixed size but its elements wrote {elementSize} and {size} bytes.");
                            }
                        }
                        else
                        {
                            byte[] payload = BinaryPayload.Capture(w => elements[i].BinaryWrite(io, w));
                            elementWriter.Write(payload.Length);
                            elementWriter.Write(payload);
                        }
                    }
                }
                block = stream.ToArray();
            }

            writer.Write(m_remoteUpdateBit);
            writer.Write(elements.Length);
            writer.Write(prototype.Version);
            writer.Write(elementSize);
            writer.Write(block);
            return HeaderSize + block.Length;
        }
    }
}
