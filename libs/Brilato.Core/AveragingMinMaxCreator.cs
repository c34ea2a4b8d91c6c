using System;
using System.Drawing;
using System.Drawing.Imaging;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using Native;

namespace Brilato.Core
{
    /// <summary>
    /// Averaging of the reference: after a new reference, the next good repeats (the averaging
    /// repeat count of the settings, the first of them the base) are gathered instead of being
    /// inspected, and for every pixel and colour the smallest and largest value they showed is
    /// kept. Ready once all are in; the diffs of the minimum and maximum from the base show how
    /// much the print varies.
    /// </summary>
    public class AveragingMinMaxCreator
    {
        private readonly object m_Lock = new object();
        private byte[] m_Base;
        private byte[] m_Min;
        private byte[] m_Max;
        private int m_Width;
        private int m_Height;

        public static AveragingMinMaxCreator Instance { get; } = new AveragingMinMaxCreator();

        /// <summary>
        /// The settings the repeat count and overlay colours come from; by default those of the
        /// settings service.
        /// </summary>
        public AveragingSettings Settings { get; set; }

        public event Action ProcessFinished;
        public event Action ProcessReset;

        /// <summary>
        /// Repeats gathered since the last reset.
        /// </summary>
        public int CurImageCount { get; private set; }

        public bool Ready => CurImageCount > 0 && CurImageCount >= RequiredImageCount;

        private AveragingSettings CurrentSettings => Settings ?? (Settings = (ServiceExtensions.Services[ServiceType.SettingsService] as ISettingsService)?[SettingsType.AveragingSettings] as AveragingSettings);

        private int RequiredImageCount => CurrentSettings?.RepeatCount ?? 0;

        /// <summary>
        /// Forgets the gathered repeats; with newReference also the image size, so the next
        /// repeat may have another.
        /// </summary>
        public void Reset(bool newReference)
        {
            lock (m_Lock)
            {
                CurImageCount = 0;
                if (newReference)
                {
                    m_Base = m_Min = m_Max = null;
                }
            }
            ProcessReset?.Invoke();
        }

        /// <summary>
        /// Gathers the used part of the repeat, moved by offset (its registration) so it lies on
        /// the reference. True when it was the last repeat needed (then the repeat is inspected).
        /// </summary>
        public unsafe bool AddImage(ExclusiveNativeBuffer image, Point offset)
        {
            bool finished;
            lock (m_Lock)
            {
                if (Ready)
                {
                    return true;
                }

                int width = image.ColumnsInUse;
                int height = image.RowsInUse;
                if (m_Base == null || CurImageCount == 0 || width != m_Width || height != m_Height)
                {
                    m_Width = width;
                    m_Height = height;
                    m_Base = new byte[width * height * 3];
                    m_Min = new byte[m_Base.Length];
                    m_Max = new byte[m_Base.Length];
                    CurImageCount = 0;
                }

                image.Lock();
                try
                {
                    byte* start = (byte*)image.MemoryPtr.ToPointer();
                    for (int y = 0; y < height; y++)
                    {
                        byte* row = start + image.ApplyOffset(image.TopLine, y) * image.Stride;
                        for (int x = 0; x < width; x++)
                        {
                            int sx = Math.Max(0, Math.Min(image.Width - 1, x + offset.X));
                            byte* p = row + sx * image.BytesPerPixel;
                            int i = (y * width + x) * 3;
                            for (int c = 0; c < 3; c++)
                            {
                                byte v = p[c];
                                if (CurImageCount == 0)
                                {
                                    m_Base[i + c] = m_Min[i + c] = m_Max[i + c] = v;
                                }
                                else
                                {
                                    if (v < m_Min[i + c]) m_Min[i + c] = v;
                                    if (v > m_Max[i + c]) m_Max[i + c] = v;
                                }
                            }
                        }
                    }
                }
                finally
                {
                    image.Unlock();
                }

                CurImageCount++;
                finished = Ready;
            }

            if (finished)
            {
                ProcessFinished?.Invoke();
            }
            return finished;
        }

        /// <summary>
        /// How far the maximum rose above the base, in the max overlay colour (alpha the largest
        /// colour difference times the amplification).
        /// </summary>
        public Bitmap CalculateMaxDiff()
        {
            return DiffBitmap(true);
        }

        /// <summary>
        /// How far the minimum fell below the base, in the min overlay colour.
        /// </summary>
        public Bitmap CalculateMinDiff()
        {
            return DiffBitmap(false);
        }

        private Bitmap DiffBitmap(bool max)
        {
            lock (m_Lock)
            {
                var bitmap = new Bitmap(Math.Max(1, m_Width), Math.Max(1, m_Height), PixelFormat.Format32bppArgb);
                if (m_Base == null)
                {
                    return bitmap;
                }

                Color color = max ? CurrentSettings?.MaxOverlayColor ?? Color.Red : CurrentSettings?.MinOverlayColor ?? Color.Blue;
                double gain = CurrentSettings?.DifferenceAmplificationFactor ?? 1;
                for (int y = 0; y < m_Height; y++)
                {
                    for (int x = 0; x < m_Width; x++)
                    {
                        int i = (y * m_Width + x) * 3;
                        int diff = 0;
                        for (int c = 0; c < 3; c++)
                        {
                            diff = Math.Max(diff, max ? m_Max[i + c] - m_Base[i + c] : m_Base[i + c] - m_Min[i + c]);
                        }
                        int alpha = (int)Math.Min(255, diff * gain);
                        bitmap.SetPixel(x, y, Color.FromArgb(alpha, color));
                    }
                }
                return bitmap;
            }
        }
    }
}
