/*
 * Size, half size and brush for accepted defect visuals; the half is derived once from the size (6
 * gives 3).
 */
using System.Windows.Media;

namespace TubeWpfControls.RollMap
{
    public static class SameConstants
    {
        internal static double AcceptedDefectSize = 6d;
        internal static double AcceptedDefectHalf = AcceptedDefectSize / 2;
        internal static SolidColorBrush AcceptedDefectBrush = Brushes.DeepSkyBlue;
    }
}
