using System.IO;

namespace TubeStorage.Binary
{
    /// <summary>
    /// An object that reads and writes its own binary form. Reads must take the fields in the
    /// order the writes put them.
    /// </summary>
    public interface IBinaryAccess : IBinaryBase
    {
        /// <summary>
        /// Reads the object's fields.
        /// </summary>
        /// <param name="io">Reader for nested objects (<see cref="IBinaryTypeIO.BinaryRead"/>).</param>
        /// <param name="reader">Source positioned at the object's first field.</param>
        /// <param name="aObjectVersion">Layout version the data was written with.</param>
        /// <returns>Bytes read, or the object's storage size.</returns>
        int BinaryRead(IBinaryTypeIO io, BinaryReader reader, short aObjectVersion);

        /// <summary>
        /// Writes the object's fields.
        /// </summary>
        /// <param name="io">Writer for nested objects (<see cref="IBinaryTypeIO.BinaryWrite"/>).</param>
        /// <param name="writer">Target.</param>
        /// <returns>Bytes written, or the object's storage size.</returns>
        int BinaryWrite(IBinaryTypeIO io, BinaryWriter writer);
    }
}
