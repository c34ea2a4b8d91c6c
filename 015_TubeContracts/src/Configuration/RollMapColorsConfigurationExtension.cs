/*
 * Extension that assigns a fixed color to each of the four defect classes through the settable
 * properties.
 */
using System.Windows.Media;

namespace TubeContracts.Configuration
{
    public static class RollMapColorsConfigurationExtension
    {
        public static void RestoreColorsEx(this IRollMapColorsConfiguration me)
        {
            me.AcceptedDefectColor = Colors.Green;
            me.SmallDefectColor = Colors.Gold;
            me.MediumDefectColor = Colors.Orange;
            me.LargeDefectColor = Colors.Red;
        }
    }
}
