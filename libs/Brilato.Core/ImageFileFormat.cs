using System;
using System.Drawing.Imaging;
using System.Linq;

namespace Brilato.Core
{
    /// <summary>
    /// The file format images (e.g. the snapshots) are written in. The settings store it by name
    /// ("BMP"), the settings window lists it by its text; both cast to the one instance of each
    /// format.
    /// </summary>
    public sealed class ImageFileFormat
    {
        private readonly string m_Name;
        private readonly string m_GuiName;

        private ImageFileFormat(string name, string guiName, ImageFormat format, string extension)
        {
            m_Name = name;
            m_GuiName = guiName;
            Format = format;
            Extension = extension;
        }

        public ImageFormat Format { get; }

        /// <summary>
        /// The file name extension with its dot.
        /// </summary>
        public string Extension { get; }

        public static readonly ImageFileFormat Bmp = new ImageFileFormat("BMP", "Bitmap (bmp)", ImageFormat.Bmp, ".bmp");
        public static readonly ImageFileFormat Png = new ImageFileFormat("PNG", "Portable Network Graphics (png)", ImageFormat.Png, ".png");
        public static readonly ImageFileFormat Jpg = new ImageFileFormat("JPG", "JPEG (jpg)", ImageFormat.Jpeg, ".jpg");

        public static readonly ImageFileFormat Default = Bmp;

        private static readonly ImageFileFormat[] All = { Bmp, Png, Jpg };

        /// <summary>
        /// The texts the settings window lists.
        /// </summary>
        public static string[] GUINames() => All.Select(f => f.m_GuiName).ToArray();

        /// <summary>
        /// The name of the format the text names, or the default's when it names none.
        /// </summary>
        public static string CheckIfSupported(string text)
        {
            return Find(text) ?? Default;
        }

        public string ToGuiString() => m_GuiName;

        public override string ToString() => m_Name;

        public static implicit operator string(ImageFileFormat format) => format.m_Name;

        /// <summary>
        /// By name or text, ignoring case; blank gives Default, anything else unknown throws
        /// InvalidCastException.
        /// </summary>
        public static explicit operator ImageFileFormat(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return Default;
            }
            return Find(text) ?? throw new InvalidCastException($"No image file format '{text}'.");
        }

        private static ImageFileFormat Find(string text)
        {
            return All.FirstOrDefault(f => string.Equals(f.m_Name, text, StringComparison.OrdinalIgnoreCase)
                                           || string.Equals(f.m_GuiName, text, StringComparison.OrdinalIgnoreCase));
        }
    }
}
