/*
 * Settable WPF colors for the four defect classes plus RestoreColors; RestoreColorsEx supplies a
 * fixed set of defaults.
 */
using System.Windows.Media;

namespace TubeContracts.Configuration
{
    public interface IRollMapColorsConfiguration
    {
        Color AcceptedDefectColor { get; set; }
        Color SmallDefectColor { get; set; }
        Color MediumDefectColor { get; set; }
        Color LargeDefectColor { get; set; }
        void RestoreColors();
    }
}
