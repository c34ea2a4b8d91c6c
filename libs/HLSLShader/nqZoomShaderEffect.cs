using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;

namespace HLSLShader
{
    /// <summary>
    /// Zooms the element it is set on. Pixel shader Shaders/nqZoomShader.ps with the constants
    /// c0 Zoom, c1 OffsetX, c2 OffsetY, c3 TextureSize2D (the drawn size in pixels) and c4 the
    /// paddings (left, top, right, bottom: the part of the drawn size the image does not fill).
    /// </summary>
    public class nqZoomShaderEffect : ShaderEffect
    {
        private static readonly PixelShader s_PixelShader = nqShaderResources.Load("nqZoomShader.ps");

        public static readonly DependencyProperty InputProperty =
            RegisterPixelShaderSamplerProperty("Input", typeof(nqZoomShaderEffect), 0);

        public static readonly DependencyProperty ZoomProperty =
            DependencyProperty.Register("Zoom", typeof(double), typeof(nqZoomShaderEffect), new UIPropertyMetadata(1.0, PixelShaderConstantCallback(0)));

        public static readonly DependencyProperty OffsetXProperty =
            DependencyProperty.Register("OffsetX", typeof(double), typeof(nqZoomShaderEffect), new UIPropertyMetadata(0.0, PixelShaderConstantCallback(1)));

        public static readonly DependencyProperty OffsetYProperty =
            DependencyProperty.Register("OffsetY", typeof(double), typeof(nqZoomShaderEffect), new UIPropertyMetadata(0.0, PixelShaderConstantCallback(2)));

        public static readonly DependencyProperty TextureSize2DProperty =
            DependencyProperty.Register("TextureSize2D", typeof(Size), typeof(nqZoomShaderEffect), new UIPropertyMetadata(new Size(1, 1), PixelShaderConstantCallback(3)));

        private static readonly DependencyProperty PaddingsProperty =
            DependencyProperty.Register("Paddings", typeof(Point4D), typeof(nqZoomShaderEffect), new UIPropertyMetadata(new Point4D(), PixelShaderConstantCallback(4)));

        public nqZoomShaderEffect()
        {
            PixelShader = s_PixelShader;

            UpdateShaderValue(InputProperty);
            UpdateShaderValue(ZoomProperty);
            UpdateShaderValue(OffsetXProperty);
            UpdateShaderValue(OffsetYProperty);
            UpdateShaderValue(TextureSize2DProperty);
            UpdateShaderValue(PaddingsProperty);
        }

        public static nqZoomShaderEffect Create()
        {
            return new nqZoomShaderEffect();
        }

        public Brush Input
        {
            get { return (Brush)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }

        /// <summary>
        /// 1 draws the image at the size of the element.
        /// </summary>
        public double Zoom
        {
            get { return (double)GetValue(ZoomProperty); }
            set { SetValue(ZoomProperty, value); }
        }

        public double OffsetX
        {
            get { return (double)GetValue(OffsetXProperty); }
            set { SetValue(OffsetXProperty, value); }
        }

        public double OffsetY
        {
            get { return (double)GetValue(OffsetYProperty); }
            set { SetValue(OffsetYProperty, value); }
        }

        public Size TextureSize2D
        {
            get { return (Size)GetValue(TextureSize2DProperty); }
            set { SetValue(TextureSize2DProperty, value); }
        }

        /// <summary>
        /// Sets the part of the drawn size, in pixels on each side, that the image does not fill.
        /// </summary>
        public void SetPaddings(double left, double top, double right, double bottom)
        {
            SetValue(PaddingsProperty, new Point4D(left, top, right, bottom));
        }
    }
}
