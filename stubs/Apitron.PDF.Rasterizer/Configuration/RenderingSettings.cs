// Part of the stand-in for Apitron PDF Rasterizer: how a page is rendered (for the screen or for a
// printer, and how it fills the requested size).
namespace Apitron.PDF.Rasterizer.Configuration
{
    /// <summary>What the rendered image is for.</summary>
    public enum RenderMode
    {
        /// <summary>For the screen: text and graphics edges are anti-aliased.</summary>
        Viewing,
        /// <summary>For a printer: edges stay sharp (no anti-aliasing).</summary>
        Printing
    }

    /// <summary>How a page fills the pixel size it is rendered to.</summary>
    public enum ScaleMode
    {
        /// <summary>The page fills the requested width and height exactly, each scaled on its own.</summary>
        Normal
    }

    public class RenderingSettings
    {
        /// <summary>
        /// True renders the page as printed: annotations and optional content (layers) follow their
        /// print settings instead of their view settings.
        /// </summary>
        public bool PrinterMode { get; set; }

        public RenderMode RenderMode { get; set; }

        public ScaleMode ScaleMode { get; set; }

        /// <summary>
        /// The paper's colour (ARGB): the stand-in renders on white paper, or on none when the
        /// colour is transparent (alpha 0), so only what the page paints is there.
        /// </summary>
        public uint BackgroundColor { get; set; } = 0xFFFFFFFF;
    }
}
