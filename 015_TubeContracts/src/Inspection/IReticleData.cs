/*
 * A reticle at Location with a processing area of the given width and height.
 */
using System.Drawing;

namespace TubeContracts.Inspection
{
    public interface IReticleData : IShapeData
    {
        Point Location { get; set; }
        int ProcessingAreaWidth { get; set; }
        int ProcessingAreaHeight { get; set; }
    }
}
