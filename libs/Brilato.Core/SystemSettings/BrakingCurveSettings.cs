/*
 * Keeps the braking curve as a private, XML-stored list of points that is handed out read-only. An
 * empty list means the curve is not calibrated.
 */
using System.Collections.Generic;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using TubeStorage.Xml;

namespace Brilato.Core.SystemSettings
{
    /// <summary>
    /// The machine's braking curve, kept with the system.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class BrakingCurveSettings : ObservableSettings, ISettings, IBrakingCurveSettings
    {
        [XmlSerializeNonPublic]
        private List<BrakingCurvePoint> m_BrakingCurve = new List<BrakingCurvePoint>();

        public SettingsType[] Type => new[] { SettingsType.BrakingCurve };

        public Settingsgroup Settingsgroup => Settingsgroup.Placement;

        public string Name => "BrakingCurve";

        public bool Calibrated => m_BrakingCurve.Count > 0;

        public IEnumerable<BrakingCurvePoint> BrakingCurve => m_BrakingCurve.AsReadOnly();

        public void Recalibrate()
        {
            if (m_BrakingCurve.Count > 0)
            {
                // A new list replaces the old one instead of being cleared, so a read-only view
                // handed out earlier keeps showing the old points.
                m_BrakingCurve = new List<BrakingCurvePoint>();
                NotifyPropertyChange(nameof(BrakingCurve));
            }
        }

        /// <summary>
        /// Copies the curve of another BrakingCurveSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is BrakingCurveSettings source)
            {
                // Copies the source's points into a new list, so the two instances never share one
                // list. The notice is raised even if the points are equal.
                m_BrakingCurve = new List<BrakingCurvePoint>(source.m_BrakingCurve);
                NotifyPropertyChange(nameof(BrakingCurve));
            }
        }
    }
}
