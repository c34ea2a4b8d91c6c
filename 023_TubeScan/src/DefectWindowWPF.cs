using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using ImageUI.WpfControls;
using Native;

namespace TubeScan
{
    /// <summary>
    /// Shows the image of the selected defect beside the reference at the same place. The two
    /// buffers are the ones the defect is loaded into; ShowDefectImage shows what they hold.
    /// </summary>
    public class DefectWindowWPF : Window
    {
        private readonly ExclusiveNativeBuffer defectBuffer;
        private readonly ExclusiveNativeBuffer referenceBuffer;

        public Image DefectImage { get; } = new Image { Stretch = Stretch.Uniform };
        public Image ReferenceImage { get; } = new Image { Stretch = Stretch.Uniform };

        public DefectWindowWPF(ExclusiveNativeBuffer defectBuffer, ExclusiveNativeBuffer referenceBuffer)
        {
            this.defectBuffer = defectBuffer;
            this.referenceBuffer = referenceBuffer;
            Title = "Defect";
            Width = 800;
            Height = 400;
            var grid = new UniformGrid { Columns = 2 };
            grid.Children.Add(DefectImage);
            grid.Children.Add(ReferenceImage);
            Content = grid;
        }

        public void ShowDefectImage()
        {
            DefectImage.Source = ToImage(defectBuffer);
            ReferenceImage.Source = ToImage(referenceBuffer);
        }

        public void ClearDefectImage()
        {
            DefectImage.Source = null;
            ReferenceImage.Source = null;
        }

        private static ImageSource ToImage(ExclusiveNativeBuffer buffer)
        {
            if (buffer == null)
            {
                return null;
            }
            using (var bitmap = buffer.ToBitmap())
            {
                return bitmap.ToBitmapSource();
            }
        }
    }
}
