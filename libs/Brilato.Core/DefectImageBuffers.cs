using Native;

namespace Brilato.Core
{
    /// <summary>
    /// The images of one selected defect as the QLink programs show them, in BGRA buffers of the
    /// same size: the reference of its repeat, the repeat with the live image where the defects
    /// are, and the defect mask (defect pixels white, the rest transparent). ColumnsInUse and
    /// RowsInUse of each buffer tell how much of it holds the current image; 0 means no image.
    /// </summary>
    public class DefectImageBuffers
    {
        private readonly object m_Lock = new object();

        public DefectImageBuffers()
        {
            Allocate(1, 1);
            ReferenceImage.ColumnsInUse = DefectImage.ColumnsInUse = DefectMaskImage.ColumnsInUse = 0;
        }

        /// <summary>
        /// Buffers that exist already (the program's roll map buffers).
        /// </summary>
        public DefectImageBuffers(ExclusiveNativeBuffer defectMaskImage, ExclusiveNativeBuffer defectImage, ExclusiveNativeBuffer referenceImage)
        {
            DefectMaskImage = defectMaskImage;
            DefectImage = defectImage;
            ReferenceImage = referenceImage;
        }

        public ExclusiveNativeBuffer ReferenceImage { get; private set; }
        public ExclusiveNativeBuffer DefectImage { get; private set; }
        public ExclusiveNativeBuffer DefectMaskImage { get; private set; }

        /// <summary>
        /// Makes the buffers width by height pixels, e.g. the largest image of a defect file;
        /// buffers of that size already are kept with their images, others are replaced by empty
        /// ones.
        /// </summary>
        public void UpdateSize(int width, int height)
        {
            lock (m_Lock)
            {
                if (ReferenceImage.Width == width && ReferenceImage.Height == height)
                    return;

                ExclusiveNativeBuffer[] old = { ReferenceImage, DefectImage, DefectMaskImage };
                Allocate(width, height);
                foreach (ExclusiveNativeBuffer buffer in old)
                    buffer.Dispose();
            }
        }

        private void Allocate(int width, int height)
        {
            ReferenceImage = new ExclusiveNativeBuffer(0, width, height, false);
            DefectImage = new ExclusiveNativeBuffer(0, width, height, false);
            DefectMaskImage = new ExclusiveNativeBuffer(0, width, height, false);
        }
    }

    /// <summary>
    /// The defect images of the rewinder station (and of the workflow editor).
    /// </summary>
    public class RewinderImageBuffer : DefectImageBuffers
    {
    }
}
