using System;
using System.Windows.Media.Effects;

namespace HLSLShader
{
    /// <summary>
    /// Loads the compiled pixel shaders that are built into this assembly (Shaders/*.ps).
    /// </summary>
    internal static class nqShaderResources
    {
        /// <summary>
        /// The shader from Shaders/<paramref name="fileName"/>, frozen so that every effect can
        /// share it.
        /// </summary>
        public static PixelShader Load(string fileName)
        {
            var shader = new PixelShader { UriSource = new Uri("pack://application:,,,/HLSLShader;component/Shaders/" + fileName) };
            shader.Freeze();
            return shader;
        }
    }
}
