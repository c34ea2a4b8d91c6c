using System.Drawing;

namespace ImageUI.Shapes
{
    /// <summary>
    /// One measuring point of a measurement zone: its centre in image pixels and the processing
    /// area around it in which the gray value profile is taken.
    /// </summary>
    public class Reticle
    {
        internal Reticle(int id, Point location, int processingAreaWidth, int processingAreaHeight)
        {
            Id = id;
            Location = location;
            ProcessingAreaWidth = processingAreaWidth;
            ProcessingAreaHeight = processingAreaHeight;
        }

        internal int Id { get; set; }

        internal Point Location { get; set; }

        internal int ProcessingAreaWidth { get; set; }

        internal int ProcessingAreaHeight { get; set; }

        /// <summary>
        /// The processing area, centred on Location.
        /// </summary>
        internal Rectangle Area => new Rectangle(Location.X - ProcessingAreaWidth / 2, Location.Y - ProcessingAreaHeight / 2,
            ProcessingAreaWidth, ProcessingAreaHeight);
    }
}
