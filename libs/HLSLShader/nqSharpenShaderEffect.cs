/*
 * Wraps a compiled pixel shader as a WPF effect. Input is bound to sampler register 0 and the
 * other properties to float constant registers 0 to 2, so setting a property passes the new value
 * to the shader. The shader is held in a static field and shared by every instance.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace HLSLShader
{
    /// <summary>
    /// Sharpens the element it is set on (unsharp mask). Pixel shader Shaders/nqSharpenShader.ps
    /// with the constants c0 Amount, c1 Width (the radius in pixels) and c2 TextureSize2D (the
    /// drawn size in pixels).
    /// </summary>
    public class nqSharpenShaderEffect : ShaderEffect
    {
        /// <summary>
        /// Held in a static field, so every effect instance uses this one PixelShader object.
        /// </summary>
        private static readonly PixelShader s_PixelShader = nqShaderResources.Load("nqSharpenShader.ps");

        public static readonly DependencyProperty InputProperty =
            RegisterPixelShaderSamplerProperty("Input", typeof(nqSharpenShaderEffect), 0);

        public static readonly DependencyProperty AmountProperty =
            DependencyProperty.Register("Amount", typeof(double), typeof(nqSharpenShaderEffect), new UIPropertyMetadata(0.0, PixelShaderConstantCallback(0)));

        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.Register("Width", typeof(double), typeof(nqSharpenShaderEffect), new UIPropertyMetadata(1.0, PixelShaderConstantCallback(1)));

        /// <summary>
        /// The default is 1×1. Nothing in this class sets the size from the element, so the caller
        /// must set the drawn size.
        /// </summary>
        public static readonly DependencyProperty TextureSize2DProperty =
            DependencyProperty.Register("TextureSize2D", typeof(Size), typeof(nqSharpenShaderEffect), new UIPropertyMetadata(new Size(1, 1), PixelShaderConstantCallback(2)));

        public nqSharpenShaderEffect()
        {
            // The shader is assigned before UpdateShaderValue. Each UpdateShaderValue call sends
            // the property's current value to its register, including defaults that never trigger
            // a change callback.
            PixelShader = s_PixelShader;

            UpdateShaderValue(InputProperty);
            UpdateShaderValue(AmountProperty);
            UpdateShaderValue(WidthProperty);
            UpdateShaderValue(TextureSize2DProperty);
        }

        /// <summary>
        /// Same as calling the constructor; every call makes a separate instance that shares the
        /// static shader.
        /// </summary>
        public static nqSharpenShaderEffect Create()
        {
            return new nqSharpenShaderEffect();
        }

        public Brush Input
        {
            get { return (Brush)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }

        /// <summary>
        /// 0 leaves the image unchanged.
        /// </summary>
        public double Amount
        {
            get { return (double)GetValue(AmountProperty); }
            set { SetValue(AmountProperty, value); }
        }

        public double Width
        {
            get { return (double)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        public Size TextureSize2D
        {
            get { return (Size)GetValue(TextureSize2DProperty); }
            set { SetValue(TextureSize2DProperty, value); }
        }
    }
}
