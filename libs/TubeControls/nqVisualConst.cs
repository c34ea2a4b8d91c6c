using System.Drawing;

namespace TubeControls
{
    /// <summary>
    /// Shared look of the program's lists.
    /// </summary>
    public static class nqVisualConst
    {
        /// <summary>
        /// Large font of the touch lists (e.g. the defect queue); GDI+ takes its default family
        /// where Open Sans is not installed.
        /// </summary>
        public static readonly Font OpenFont = new Font("Open Sans", 20f, FontStyle.Regular, GraphicsUnit.Pixel);
    }
}
