using System.Collections.Generic;
using System.Drawing;
using Brilato.Core.ImageProcessing;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using Native;
using TubeContracts.Configuration.Inspection;

namespace Brilato.Core.TextInspection
{
    /// <summary>
    /// The text inspection of the job: its settings and the text zones made from the secondary
    /// rectangles.
    /// </summary>
    public class TextInspectionControl
    {
        public static TextInspectionControl Instance { get; } = new TextInspectionControl();

        private List<TextInspectionZone> m_Zones = new List<TextInspectionZone>();

        private TextInspectionControl()
        {
        }

        /// <summary>
        /// The job's text inspection settings.
        /// </summary>
        public ITextInspectionSettings Settings => ServiceExtensions.Settings?[SettingsType.TextInspection] as ITextInspectionSettings;

        /// <summary>
        /// Makes a text zone of every rectangle among the secondary shapes, in their order, and
        /// draws them into overlay.
        /// </summary>
        public void GenerateInspectionZones(ExclusiveNativeBuffer reference, List<nqShape> secondaryShapes, WpfImage overlay)
        {
            var zones = new List<TextInspectionZone>();
            foreach (nqShape shape in secondaryShapes ?? new List<nqShape>())
            {
                if (shape.ShapeType == nqShapeType.Rectangle && reference != null)
                {
                    zones.Add(new TextInspectionZone(reference, new Rectangle(shape.Location, shape.Size), overlay));
                }
            }
            m_Zones = zones;
        }

        /// <summary>
        /// The zones the last GenerateInspectionZones made.
        /// </summary>
        public IList<TextInspectionZone> GetZones()
        {
            return m_Zones;
        }
    }
}
