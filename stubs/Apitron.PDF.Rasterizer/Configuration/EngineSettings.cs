// Part of the stand-in for Apitron PDF Rasterizer: the settings of the rendering engine, here the
// Ghostscript program that renders the pages.
namespace Apitron.PDF.Rasterizer.Configuration
{
    public class EngineSettings
    {
        /// <summary>
        /// The Ghostscript console program to render with (gs, or gswin64c.exe on Windows); null
        /// looks for it on the PATH and, on Windows, in Ghostscript's folders under Program Files.
        /// </summary>
        public string GhostscriptPath { get; set; }
    }
}
