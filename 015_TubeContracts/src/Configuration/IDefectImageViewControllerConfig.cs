/*
 * Contract for the defect image window: settable WPF Rect bounds and a read-only visibility flag.
 */
using System.Windows;

namespace TubeContracts.Configuration
{
    public interface IDefectImageViewControllerConfig
    {
        Rect DefectImageWindowBounds { get; set; }
        bool ShowDefectImageWindow { get; }
    }
}
