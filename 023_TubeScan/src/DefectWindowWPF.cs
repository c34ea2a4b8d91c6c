/*
 * Shows two images side by side in a two-column grid, defect on the left and reference on the
 * right. Each image is converted from a native buffer in GD.Memory to a WPF image source when
 * ShowDefectImage is called, and ClearDefectImage empties both sides. A missing buffer leaves its
 * side empty.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Brilato.Core;
using ImageUI.WpfControls;
using Native;

namespace TubeScan
{
    /// <summary>
    /// Shows the defect image of the coarse inspection beside the reference at the same place;
    /// ShowDefectImage shows what their buffers (GD.Memory) hold.
    /// </summary>
    public class DefectWindowWPF : Window
    {
        public Image DefectImage { get; } = new Image { Stretch = Stretch.Uniform };
        public Image ReferenceImage { get; } = new Image { Stretch = Stretch.Uniform };

        public DefectWindowWPF()
        {
            Title = "Defect";
            Width = 800;
            Height = 400;
            // Columns fill in the order the children are added, so the defect image comes first.
            var grid = new UniformGrid { Columns = 2 };
            grid.Children.Add(DefectImage);
            grid.Children.Add(ReferenceImage);
            Content = grid;
        }

        public void ShowDefectImage()
        {
            DefectImage.Source = ToImage(GD.Memory.mDefectResultZoom);
            ReferenceImage.Source = ToImage(GD.Memory.mReference);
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
            // The bitmap is needed only for the conversion and is disposed as soon as the image
            // source has been made.
            using (var bitmap = buffer.ToBitmap())
            {
                return bitmap.ToBitmapSource();
            }
        }
    }
}
