using System.Collections.Generic;
using System.Drawing;
using Brilato.Core.ImageProcessing;
using Native;

namespace Brilato.Core.TextureInspection
{
    /// <summary>
    /// The texture inspection of the job: the texture zones made from the secondary rectangles.
    /// </summary>
    public class TextureInspectionControl
    {
        public static TextureInspectionControl Instance { get; } = new TextureInspectionControl();

        private List<TextureInspectionZone> m_Zones = new List<TextureInspectionZone>();

        private TextureInspectionControl()
        {
        }

        /// <summary>
        /// Makes a texture zone of every rectangle among the secondary shapes, in their order, and
        /// draws them into overlay.
        /// </summary>
        public void GenerateInspectionZones(ExclusiveNativeBuffer reference, List<nqShape> secondaryShapes, WpfImage overlay)
        {
            var zones = new List<TextureInspectionZone>();
            foreach (nqShape shape in secondaryShapes ?? new List<nqShape>())
            {
                if (shape.ShapeType == nqShapeType.Rectangle && reference != null)
                {
                    zones.Add(new TextureInspectionZone(reference, new Rectangle(shape.Location, shape.Size), overlay));
                }
            }
            m_Zones = zones;
        }

        /// <summary>
        /// The zones the last GenerateInspectionZones made.
        /// </summary>
        public IList<TextureInspectionZone> GetZones()
        {
            return m_Zones;
        }
    }
}
