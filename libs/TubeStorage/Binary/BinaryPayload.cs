using System;
using System.IO;
using System.Text;

namespace TubeStorage.Binary
{
    /// <summary>
    /// Length-prefixed payloads: a payload is written to a buffer first so its length can go in
    /// front of it, and read back from its own buffer so a reader that takes fewer bytes (older
    /// layout) skips the rest and one that takes more fails instead of running into the next
    /// record. Payload strings are UTF-8.
    /// </summary>
    internal static class BinaryPayload
    {
        internal static readonly Encoding Encoding = new UTF8Encoding(false);

        /// <summary>
        /// Runs <paramref name="write"/> against a buffer and returns the bytes it wrote.
        /// </summary>
        internal static byte[] Capture(Action<BinaryWriter> write)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new BinaryWriter(stream, Encoding, true))
                {
                    write(writer);
                }
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Reads exactly <paramref name="length"/> bytes and runs <paramref name="read"/> over them.
        /// </summary>
        internal static void ReadExactly(BinaryReader reader, int length, string what, Action<BinaryReader> read)
        {
            if (length < 0)
            {
                throw new InvalidDataException($"{what}: negative payload length {length}.");
            }
            byte[] data = reader.ReadBytes(length);
            if (data.Length != length)
            {
                throw new EndOfStreamException($"{what}: {length} bytes expected, {data.Length} present.");
            }
            using (var stream = new MemoryStream(data, false))
            using (var payloadReader = new BinaryReader(stream, Encoding))
            {
                try
                {
                    read(payloadReader);
                }
                catch (EndOfStreamException ex)
                {
                    throw new InvalidDataException($"{what} reads more than its {length} stored bytes.", ex);
                }
            }
        }
    }
}
