using System.IO;
using System.Text;
using TubeStorage.Binary;

namespace RemotableObjects.WcfClient
{
    /// <summary>
    /// One object behind the header of a binary object stream, as the services read it.
    /// </summary>
    internal static class BinaryObjectStream
    {
        internal static Stream Write(BinaryTypeIO typeIO, object value)
        {
            var data = new MemoryStream();
            using (var writer = new BinaryWriter(data, Encoding.UTF8, true))
            {
                typeIO.WriteStart(writer);
                typeIO.WriteObject(writer, value);
            }
            data.Position = 0;
            return data;
        }
    }
}
