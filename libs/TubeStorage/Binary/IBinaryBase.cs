namespace TubeStorage.Binary
{
    /// <summary>
    /// Layout facts of an object stored in binary form.
    /// </summary>
    public interface IBinaryBase
    {
        /// <summary>
        /// Version of the binary layout the object writes. It is stored with the data and handed
        /// back to <see cref="IBinaryAccess.BinaryRead"/> as the object version; reading does not
        /// assign it, so a rewritten object uses its current layout.
        /// </summary>
        short Version { get; set; }

        /// <summary>
        /// True if every instance writes the same number of bytes, so lists store such elements
        /// without a length prefix.
        /// </summary>
        bool IsFixedSize { get; }

        /// <summary>
        /// Bytes one instance writes when <see cref="IsFixedSize"/> is true; -1 otherwise.
        /// </summary>
        int StorageSize { get; }
    }
}
