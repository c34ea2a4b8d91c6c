using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace TubeWpfControls.RollMap
{
    /// <summary>
    /// How a marker is drawn: a line across the whole map, or a short tick at its top and bottom
    /// edges.
    /// </summary>
    public enum RollMapMarkerRelation
    {
        line,
        pixel
    }

    /// <summary>
    /// A named position on the roll map, in repeats. A negative value is not drawn.
    /// </summary>
    public class nqRollMapMarker
    {
        public string Name;
        public double Value;
        public Color Color;
        public double Thickness;
        public RollMapMarkerRelation Relation;
        public bool Visible;
    }

    /// <summary>
    /// The markers of one roll map, found by name.
    /// </summary>
    public class nqRollMapMarkerCollection : List<nqRollMapMarker>
    {
        /// <summary>
        /// The marker of that name, or null.
        /// </summary>
        public nqRollMapMarker this[string name]
        {
            get { return this.FirstOrDefault(m => m.Name == name); }
        }
    }
}
