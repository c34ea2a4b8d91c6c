using System.Collections.Generic;
using System.Linq;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry.ServiceContracts;

namespace Brilato.Core
{
    /// <summary>
    /// The zones of the job drawn on the reference image, in its unrotated coordinates, kept
    /// with the job: the masks (not inspected), the matrix zones and the secondary zones.
    /// </summary>
    [StoreIn(StoreIn.Job)]
    public class ZoneSettings : ObservableSettings, ISettings
    {
        private List<nqShape> m_NoInspectionZones = new List<nqShape>();
        private List<nqShape> m_MatrixZones = new List<nqShape>();
        private List<nqShape> m_SecondaryZones = new List<nqShape>();

        public SettingsType[] Type => new[] { SettingsType.Zone };

        public Settingsgroup Settingsgroup => Settingsgroup.Inspection;

        public string Name => "Zones";

        public List<nqShape> NoInspectionZones
        {
            get { return m_NoInspectionZones; }
            set { SetValue(ref m_NoInspectionZones, value ?? new List<nqShape>()); }
        }

        public List<nqShape> MatrixZones
        {
            get { return m_MatrixZones; }
            set { SetValue(ref m_MatrixZones, value ?? new List<nqShape>()); }
        }

        public List<nqShape> SecondaryZones
        {
            get { return m_SecondaryZones; }
            set { SetValue(ref m_SecondaryZones, value ?? new List<nqShape>()); }
        }

        /// <summary>
        /// Replaces the three kinds of zones at once with copies of the shapes given.
        /// </summary>
        public void SetZones(IEnumerable<nqShape> noInspectionZones, IEnumerable<nqShape> matrixZones, IEnumerable<nqShape> secondaryZones)
        {
            NoInspectionZones = Copies(noInspectionZones);
            MatrixZones = Copies(matrixZones);
            SecondaryZones = Copies(secondaryZones);
        }

        /// <summary>
        /// Copies the zones of another ZoneSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is ZoneSettings source)
            {
                SetZones(source.NoInspectionZones, source.MatrixZones, source.SecondaryZones);
            }
        }

        private static List<nqShape> Copies(IEnumerable<nqShape> shapes)
        {
            return (shapes ?? Enumerable.Empty<nqShape>()).Select(s => s.Copy()).ToList();
        }

        /// <summary>
        /// Removes every zone, e.g. when the stripe paddings change and the zones no longer fit
        /// the reference image.
        /// </summary>
        public void ClearZones()
        {
            SetZones(null, null, null);
        }
    }
}
