using System.Drawing;
using TubeContracts.Inspection;

namespace Brilato.Core.DistanceMonitoring
{
    /// <summary>
    /// One measuring point of a measurement zone: its centre in the reference image as the editor
    /// shows it (turned by 180 degrees when the live image is rotated) and the processing area
    /// around it. Its ParentId is the id of its zone.
    /// </summary>
    public class ReticleData : IReticleData
    {
        public int Id { get; set; }

        public int ParentId { get; set; }

        public Point Location { get; set; }

        public int ProcessingAreaWidth { get; set; }

        public int ProcessingAreaHeight { get; set; }

        /// <summary>
        /// The processing area, centred on Location: a 10 × 4 area at (50, 20) spans x 45 to 54
        /// and y 18 to 21.
        /// </summary>
        public Rectangle ProcessingArea => new Rectangle(Location.X - ProcessingAreaWidth / 2, Location.Y - ProcessingAreaHeight / 2,
            ProcessingAreaWidth, ProcessingAreaHeight);

        public ReticleData Copy()
        {
            return (ReticleData)MemberwiseClone();
        }
    }
}
