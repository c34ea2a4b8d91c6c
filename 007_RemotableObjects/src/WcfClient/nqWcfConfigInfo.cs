/*
 * Reads storage size limits over a config channel: the channel hands back a stream, and
 * GetStaticSizes decodes it as four consecutive 32-bit integers into its out parameters.
 */
using System.IO;
using RemotableObjects.WcfService.Interface;

namespace RemotableObjects.WcfClient
{
    /// <summary>
    /// TubeScan's configuration, read through a config channel.
    /// </summary>
    public class nqWcfConfigInfo
    {
        private readonly IWcfConfigService m_Channel;

        public nqWcfConfigInfo(IWcfConfigService channel)
        {
            m_Channel = channel;
        }

        /// <summary>
        /// The size limits of TubeScan's defect storage.
        /// </summary>
        public void GetStaticSizes(out int maxNumberOfReferenceImagesPerRoll, out int maxNumberOfImagesPerLane, out int maximumNumberOfRepeatsPerRoll, out int currentImagesPerLane)
        {
            // The four reads follow the order in which the stream carries the values. A stream
            // shorter than 16 bytes makes ReadInt32 throw EndOfStreamException, and disposing the
            // reader also closes the channel's stream.
            using (var reader = new BinaryReader(m_Channel.GetStaticSizes()))
            {
                maxNumberOfReferenceImagesPerRoll = reader.ReadInt32();
                maxNumberOfImagesPerLane = reader.ReadInt32();
                maximumNumberOfRepeatsPerRoll = reader.ReadInt32();
                currentImagesPerLane = reader.ReadInt32();
            }
        }
    }
}
