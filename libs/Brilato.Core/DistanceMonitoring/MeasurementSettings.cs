using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Serialization;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using TubeSystem;

namespace Brilato.Core.DistanceMonitoring
{
    /// <summary>
    /// The measurement zones of the job (its distance monitoring), kept with the job in
    /// MeasurementSettings.xml, and the zone new zones start from. The measurement tool edits a
    /// copy (GetCopyOfZoneData) and sets MeasurementZones when it closes.
    /// </summary>
    [StoreIn(StoreIn.Job)]
    [SaveAs(nqFile.DefinitionMeasurementFileName)]
    public class MeasurementSettings : ObservableSettings, ISettings
    {
        private List<MeasurementData> m_MeasurementZones = new List<MeasurementData>();
        private MeasurementData m_DefaultZone = new MeasurementData();

        [XmlIgnore]
        public SettingsType[] Type => new[] { SettingsType.Measurement };

        [XmlIgnore]
        public Settingsgroup Settingsgroup => Settingsgroup.DistanceMonitoring;

        [XmlIgnore]
        public string Name => "Measurement";

        /// <summary>
        /// The zones of the job, in the order they are listed; never null.
        /// </summary>
        public List<MeasurementData> MeasurementZones
        {
            get { return m_MeasurementZones; }
            set { SetValue(ref m_MeasurementZones, value ?? new List<MeasurementData>()); }
        }

        /// <summary>
        /// The tolerances and measuring method new zones get ("as default" in the zone settings).
        /// </summary>
        public MeasurementData DefaultZone
        {
            get { return m_DefaultZone; }
            set { SetValue(ref m_DefaultZone, value ?? new MeasurementData()); }
        }

        /// <summary>
        /// Size of the reference image the zones were placed on; Rotate turns them within it.
        /// </summary>
        public Size ReferenceImageSize { get; set; }

        /// <summary>
        /// Copies of the zones (with copies of their reticles), to edit without changing these.
        /// </summary>
        public List<MeasurementData> GetCopyOfZoneData()
        {
            return MeasurementZones.Select(z => z.Copy()).ToList();
        }

        /// <summary>
        /// A new zone of <paramref name="numberOfReticles"/> reticles (ids 1, 2, ...) with the
        /// default zone's method and tolerances; the processing areas have the initial size of the
        /// distance monitoring settings.
        /// </summary>
        public MeasurementData NewZoneFromDefault(int numberOfReticles)
        {
            var distanceMonitoring = ServiceExtensions.Settings?[SettingsType.DistanceMonitoring] as IDistanceMonitoringSettings;
            MeasurementData zone = DefaultZone.Copy();
            zone.Id = 0;
            zone.ParentId = 0;
            zone.ReferenceFailed = false;
            zone.Reticles = Enumerable.Range(1, numberOfReticles).Select(id => new ReticleData
            {
                Id = id,
                ProcessingAreaWidth = distanceMonitoring?.InitialProcessingAreaWidth ?? 100,
                ProcessingAreaHeight = distanceMonitoring?.InitialProcessingAreaHeight ?? 20
            }).ToList();
            return zone;
        }

        /// <summary>
        /// Turns every zone by 180 degrees within ReferenceImageSize, for when the live image is
        /// shown the other way round: a reticle at (10, 20) in a 100 × 50 image goes to (89, 29).
        /// Without a known size nothing is turned.
        /// </summary>
        public void Rotate()
        {
            if (ReferenceImageSize.Width <= 0 || ReferenceImageSize.Height <= 0)
            {
                return;
            }
            foreach (ReticleData reticle in MeasurementZones.SelectMany(z => z.Reticles))
            {
                reticle.Location = new Point(ReferenceImageSize.Width - 1 - reticle.Location.X, ReferenceImageSize.Height - 1 - reticle.Location.Y);
            }
            NotifyPropertyChange(nameof(MeasurementZones));
        }

        /// <summary>
        /// Copies the zones, the default zone and the image size of another MeasurementSettings;
        /// anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is MeasurementSettings source)
            {
                ReferenceImageSize = source.ReferenceImageSize;
                DefaultZone = source.DefaultZone.Copy();
                MeasurementZones = source.GetCopyOfZoneData();
            }
        }
    }
}
