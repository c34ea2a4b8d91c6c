using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Brilato.Core
{
    /// <summary>
    /// The monitors the program shows its windows on: the operator's primary monitor and, where
    /// one is attached, a second monitor for presentations such as the PDF report.
    /// </summary>
    public static class nqPresentation
    {
        public static bool SecondMonitorAvailable => Screen.AllScreens.Length > 1;

        /// <summary>
        /// Bounds of the first monitor that is not the primary one; the primary monitor's while
        /// there is no other.
        /// </summary>
        public static Rectangle SecondaryMonitorRectangle =>
            (Screen.AllScreens.FirstOrDefault(s => !s.Primary) ?? Screen.PrimaryScreen).Bounds;

        public static Rectangle PrimaryMonitorRectangle => nqConst.PrimaryMonitorRectangle;

        /// <summary>
        /// Top of the icons of minimized windows in the main window, and the offset of the lane
        /// buttons from the left of their panel, in screen pixels.
        /// </summary>
        public const int MinimizedWindowIconTop = 4;
        public const int LaneButtonLeftOffset = 0;
    }
}
