using System;
using System.Drawing;
using TubeContracts.Imaging;

namespace Brilato.Core.ImageProcessing
{
    /// <summary>
    /// The pixels of an image (Image or WpfImage) locked for as long as the pointer lives:
    /// Dispose unlocks them. Rows are ImageStride bytes apart, pixels BytesPerPixel bytes.
    /// </summary>
    public unsafe class ImagePointer : IImagePointerData, IDisposable
    {
        private readonly IImage m_Image;
        private IImagePointerData m_Data;

        public ImagePointer(IImage image)
        {
            m_Image = image ?? throw new ArgumentNullException(nameof(image));
            m_Data = image.Lock();
        }

        private IImagePointerData Data => m_Data ?? throw new ObjectDisposedException(nameof(ImagePointer));

        public IntPtr Pointer => Data.Pointer;

        public int Width => Data.Width;

        public int Height => Data.Height;

        public int ImageStride => Data.ImageStride;

        public int BytesPerPixel => Data.BytesPerPixel;

        public object LockObject => Data.LockObject;

        /// <summary>
        /// Address of the first byte of the pixel at location; it is not checked against the
        /// image's size.
        /// </summary>
        public byte* GetLocationPointer(Point location)
        {
            return (byte*)Pointer + (long)location.Y * ImageStride + (long)location.X * BytesPerPixel;
        }

        public void Dispose()
        {
            if (m_Data == null)
                return;

            m_Image.UnLock(m_Data);
            m_Data = null;
        }
    }
}
