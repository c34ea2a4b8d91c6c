using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Native;
using NLog;
using TubeContracts.Imaging;

namespace Brilato.Core.ImageProcessing
{
    /// <summary>
    /// An image held in a GDI+ bitmap, in one of two working formats: colour with 4 bytes per pixel
    /// (B, G, R, A in memory, so a pixel read as an int is its ARGB value) or grey with 1 byte per
    /// pixel (8 bit indexed with a grey palette). The image owns its bitmap and disposes it.
    /// Lock gives the pixels; locks nest, and the bitmap is unlocked when the last one is released.
    /// </summary>
    public class Image : IImage, IDisposable
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        private readonly object m_LockObject = new object();
        private BitmapData m_Data;
        private int m_LockCount;

        /// <summary>
        /// Works on the bitmap itself when it is 32 bit or 8 bit indexed, so what is written through
        /// the image reaches the caller's bitmap; a bitmap of any other format is copied into a new
        /// 32 bit ARGB bitmap, and the caller's bitmap is left as it is.
        /// </summary>
        public Image(Bitmap bitmap, string name)
        {
            if (bitmap == null)
                throw new ArgumentNullException(nameof(bitmap));

            Name = name;
            if (bitmap.PixelFormat == PixelFormat.Format32bppArgb || bitmap.PixelFormat == PixelFormat.Format32bppRgb ||
                bitmap.PixelFormat == PixelFormat.Format8bppIndexed)
            {
                Bitmap = bitmap;
            }
            else
            {
                Bitmap = new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(Bitmap))
                {
                    g.DrawImage(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
                }
            }
        }

        /// <summary>
        /// A colour image with alpha, all pixels transparent black.
        /// </summary>
        public Image(int width, int height)
            : this(width, height, false, null, false, true)
        {
        }

        /// <summary>
        /// A new grey or colour image. whiteBackground fills it white (opaque), otherwise it starts
        /// black: transparent when it has alpha, opaque when not (32 bit RGB).
        /// </summary>
        public Image(int width, int height, bool isGray, string name, bool whiteBackground, bool hasAlpha)
        {
            Name = name;
            if (isGray)
            {
                Bitmap = new Bitmap(width, height, PixelFormat.Format8bppIndexed);
                SetGrayPalette(Bitmap);
            }
            else
            {
                Bitmap = new Bitmap(width, height, hasAlpha ? PixelFormat.Format32bppArgb : PixelFormat.Format32bppRgb);
            }

            if (whiteBackground)
                Clear(0xFF);
            else if (isGray || hasAlpha)
                Clear(0x00);
            else
                Fill(unchecked((int)0xFF000000));
        }

        /// <summary>
        /// Name the image was made with, for the log.
        /// </summary>
        private string Name { get; }

        public Bitmap Bitmap { get; }

        public int Width => Bitmap.Width;

        public int Height => Bitmap.Height;

        public Size Size => new Size(Width, Height);

        public bool IsGray => Bitmap.PixelFormat == PixelFormat.Format8bppIndexed;

        internal int BytesPerPixel => IsGray ? 1 : 4;

        /// <summary>
        /// Sets every byte of every pixel to value: 0xFF is opaque white, 0 transparent black (a
        /// grey image: white or black).
        /// </summary>
        public void Clear(byte value)
        {
            var data = Lock();
            try
            {
                unsafe
                {
                    byte* line = (byte*)data.Scan0;
                    int lineBytes = Width * BytesPerPixel;
                    for (int y = 0; y < Height; y++, line += data.Stride)
                    {
                        for (int x = 0; x < lineBytes; x++)
                            line[x] = value;
                    }
                }
            }
            finally
            {
                Unlock(data);
            }
        }

        private void Fill(int argb)
        {
            var data = Lock();
            try
            {
                unsafe
                {
                    byte* line = (byte*)data.Scan0;
                    for (int y = 0; y < Height; y++, line += data.Stride)
                    {
                        int* pixel = (int*)line;
                        for (int x = 0; x < Width; x++)
                            pixel[x] = argb;
                    }
                }
            }
            finally
            {
                Unlock(data);
            }
        }

        /// <summary>
        /// Locks the whole bitmap for reading and writing in its own format. A second Lock before
        /// Unlock gives the same data; every Lock needs its Unlock.
        /// </summary>
        public BitmapData Lock()
        {
            lock (m_LockObject)
            {
                if (m_LockCount == 0)
                    m_Data = Bitmap.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadWrite, Bitmap.PixelFormat);
                m_LockCount++;
                return m_Data;
            }
        }

        public void Unlock(BitmapData data)
        {
            lock (m_LockObject)
            {
                if (m_LockCount == 0 || !ReferenceEquals(data, m_Data))
                    throw new InvalidOperationException($"{this} is not locked with this data");

                if (--m_LockCount == 0)
                {
                    Bitmap.UnlockBits(m_Data);
                    m_Data = null;
                }
            }
        }

        IImagePointerData IImage.Lock()
        {
            return new PointerData(this, Lock());
        }

        void IImage.UnLock(IImagePointerData ip)
        {
            Unlock(((PointerData)ip).Data);
        }

        /// <summary>
        /// Runs task on this image. inPlace: the task writes into this image, which is then its
        /// ResultImage, and width, height and isGray are not used. Otherwise the result is a new
        /// image of width by height pixels, grey or colour, named name, black (transparent) where
        /// the task does not write. The task works inside its Roi (all of the image when empty).
        /// </summary>
        public ImageTask RunImageTask(ImageTask task, string name, int width, int height, bool isGray, bool inPlace)
        {
            if (task == null)
                throw new ArgumentNullException(nameof(task));

            Image result = inPlace ? this : new Image(width, height, isGray, name, false, true);
            using (var source = new ImagePointer(this))
            using (var destination = new ImagePointer(result))
            {
                task.Run(source, destination);
            }

            task.ResultImage = result;
            return task;
        }

        /// <summary>
        /// A new grey image (or a colour one holding the grey, see TargetIsColorImage) converted
        /// with conversion.
        /// </summary>
        public Image ToGray(ColorToGrayConversion conversion)
        {
            return RunImageTask(conversion, Name, Width, Height, !conversion.TargetIsColorImage, false).ResultImage;
        }

        public Image ToGray(ImageTask.ColorToGrayConversionMode mode, bool targetIsColorImage)
        {
            return ToGray(new ColorToGrayConversion { Mode = mode, TargetIsColorImage = targetIsColorImage });
        }

        /// <summary>
        /// A new image of the part of rectangle inside this image, in the same format.
        /// </summary>
        public Image Crop(Rectangle rectangle, string name)
        {
            rectangle.Intersect(new Rectangle(0, 0, Width, Height));
            if (rectangle.Width <= 0 || rectangle.Height <= 0)
                throw new ArgumentException($"The crop rectangle lies outside {this}", nameof(rectangle));

            var result = new Image(rectangle.Width, rectangle.Height, IsGray, name, false, Bitmap.PixelFormat != PixelFormat.Format32bppRgb);
            using (var source = new ImagePointer(this))
            using (var destination = new ImagePointer(result))
            {
                int lineBytes = rectangle.Width * BytesPerPixel;
                for (int y = 0; y < rectangle.Height; y++)
                {
                    unsafe
                    {
                        byte* from = source.GetLocationPointer(new Point(rectangle.X, rectangle.Y + y));
                        byte* to = destination.GetLocationPointer(new Point(0, y));
                        WinApi.memcpy((IntPtr)to, (IntPtr)from, lineBytes);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The image copied into a new native buffer of its size (4 bytes per pixel; a grey pixel
        /// g becomes the opaque colour g, g, g), all columns and rows in use.
        /// </summary>
        public ExclusiveNativeBuffer ToBuffer()
        {
            var buffer = new ExclusiveNativeBuffer(0, Width, Height, false);
            using (var source = new ImagePointer(this))
            {
                unsafe
                {
                    for (int y = 0; y < Height; y++)
                    {
                        byte* from = source.GetLocationPointer(new Point(0, y));
                        int* to = (int*)(buffer.MemoryPtr.ToInt64() + (long)y * buffer.Stride);
                        for (int x = 0; x < Width; x++)
                            to[x] = ImageTask.ReadArgb(from + x * BytesPerPixel, BytesPerPixel);
                    }
                }
            }

            return buffer;
        }

        /// <summary>
        /// An independent copy in the same format, with the same name.
        /// </summary>
        public Image Clone()
        {
            return Crop(new Rectangle(0, 0, Width, Height), Name);
        }

        IImage IImage.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Saves in the format the file name's extension names (.bmp, .jpg, .tif, .gif; else PNG).
        /// </summary>
        public void Save(string fileName)
        {
            Bitmap.Save(fileName, FormatOf(fileName));
            log.Debug("{0} saved to {1}", this, fileName);
        }

        internal static ImageFormat FormatOf(string fileName)
        {
            switch (Path.GetExtension(fileName)?.ToLowerInvariant())
            {
                case ".bmp":
                    return ImageFormat.Bmp;
                case ".jpg":
                case ".jpeg":
                    return ImageFormat.Jpeg;
                case ".tif":
                case ".tiff":
                    return ImageFormat.Tiff;
                case ".gif":
                    return ImageFormat.Gif;
                default:
                    return ImageFormat.Png;
            }
        }

        public void Dispose()
        {
            lock (m_LockObject)
            {
                if (m_LockCount > 0)
                {
                    Bitmap.UnlockBits(m_Data);
                    m_Data = null;
                    m_LockCount = 0;
                }
            }

            Bitmap.Dispose();
        }

        public override string ToString()
        {
            return $"{Name} ({Width}x{Height} {(IsGray ? "grey" : "colour")})";
        }

        private static void SetGrayPalette(Bitmap bitmap)
        {
            ColorPalette palette = bitmap.Palette;
            for (int i = 0; i < palette.Entries.Length && i < 256; i++)
                palette.Entries[i] = Color.FromArgb(i, i, i);
            bitmap.Palette = palette;
        }

        /// <summary>
        /// The pixels of one Lock, for ImagePointer.
        /// </summary>
        private class PointerData : IImagePointerData
        {
            public PointerData(Image image, BitmapData data)
            {
                Data = data;
                BytesPerPixel = image.BytesPerPixel;
                LockObject = image.m_LockObject;
            }

            public BitmapData Data { get; }
            public IntPtr Pointer => Data.Scan0;
            public int Width => Data.Width;
            public int Height => Data.Height;
            public int ImageStride => Data.Stride;
            public int BytesPerPixel { get; }
            public object LockObject { get; }
        }
    }
}
