using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Native;

namespace TubeScan
{
    /// <summary>
    /// Shows the live average image of the inspection.
    /// </summary>
    public class LiveAverageWindowWPF : Window
    {
        private readonly Image image = new Image { Stretch = Stretch.Uniform };

        public LiveAverageWindowWPF()
        {
            Title = "Live average";
            Width = 640;
            Height = 480;
            Content = image;
        }

        /// <summary>
        /// Copies the used part of the buffer (its rows are Stride bytes apart).
        /// </summary>
        public void ShowWPFImage(ExclusiveNativeBuffer aBuffer, int aColumnsInUse, int aRowsInUse, PixelFormat aPixelFormat)
        {
            if (aBuffer == null || aColumnsInUse <= 0 || aRowsInUse <= 0)
            {
                return;
            }
            aBuffer.Lock();
            try
            {
                image.Source = BitmapSource.Create(aColumnsInUse, aRowsInUse, 96, 96, aPixelFormat, null,
                    aBuffer.MemoryPtr, aBuffer.Stride * aRowsInUse, aBuffer.Stride);
            }
            finally
            {
                aBuffer.Unlock();
            }
        }
    }
}
