using System.IO;

namespace TubeStorage.Binary
{
    /// <summary>
    /// Reads and writes objects tagged with their registered type id, so the reader creates the
    /// right type itself.
    /// </summary>
    public interface IBinaryTypeIO
    {
        /// <summary>
        /// Reads one tagged object (null, an <see cref="IBinaryAccess"/> object or an array of
        /// them). The result is dynamic so callers can assign it straight to a typed field.
        /// </summary>
        dynamic BinaryRead(BinaryReader reader);

        /// <summary>
        /// Writes <paramref name="value"/> (null, an <see cref="IBinaryAccess"/> object or an array
        /// of them) with its type id.
        /// </summary>
        /// <returns>Bytes written.</returns>
        int BinaryWrite(BinaryWriter writer, object value);
    }
}
