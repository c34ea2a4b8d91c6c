using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using Native;
using NLog;
using TubeContracts.Configuration;
using TubeContracts.Inspection;
using TubeContracts.Inspection.Features.Measurement;

namespace Brilato.Core.DistanceMonitoring
{
    /// <summary>
    /// The distance monitoring of the running job: the zones of the measurement settings measured
    /// in every repeat's live image against the reference image, their results set on the zones'
    /// data (which the measurement results window lists) and the failed ones kept in DefectHistory.
    /// </summary>
    public class DistanceMonitoring
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// DefectHistory keeps no more than this many elements; the oldest are dropped.
        /// </summary>
        public const int MaximumDefectHistory = 100;

        private readonly object m_Lock = new object();
        private List<DistanceMonitoringZone> m_Zones = new List<DistanceMonitoringZone>();
        private MeasurementSettings m_Settings;
        private bool m_Rotate;

        private DistanceMonitoring()
        {
        }

        public static DistanceMonitoring Instance { get; } = new DistanceMonitoring();

        /// <summary>
        /// Millimetres a pixel of the stripe camera covers (the hardware settings', else their
        /// default).
        /// </summary>
        public static double MillimeterPerPixel
        {
            get
            {
                double resolution = (ServiceExtensions.Settings?[SettingsType.Hardware] as IHardwareSettings)?.StripeCameraResolutionMM ?? 0;
                return resolution > 0 ? resolution : HardwareSettings.DefaultStripeCameraResolutionMM;
            }
        }

        /// <summary>
        /// The failed measurements, newest on top, until the results window takes them.
        /// </summary>
        public ConcurrentStack<DefectHistoryElement> DefectHistory { get; } = new ConcurrentStack<DefectHistoryElement>();

        /// <summary>
        /// True when distance monitoring is switched on in its settings.
        /// </summary>
        public bool Enabled => (ServiceExtensions.Settings?[SettingsType.DistanceMonitoring] as IDistanceMonitoringSettings)?.Enabled == true;

        /// <summary>
        /// The reference image the zones are measured against; the program sets it when a
        /// reference is taken.
        /// </summary>
        public ExclusiveNativeBuffer ReferenceImage { get; set; }

        /// <summary>
        /// The zones CreateZones made.
        /// </summary>
        public IReadOnlyList<DistanceMonitoringZone> Zones
        {
            get { lock (m_Lock) return m_Zones.ToArray(); }
        }

        /// <summary>
        /// A working zone of the data: of one reticle a single zone, else a dual zone.
        /// </summary>
        public static DistanceMonitoringZone CreateZone(MeasurementData data, ExclusiveNativeBuffer referenceImage, bool rotate)
        {
            return data.Reticles.Count == 1
                ? (DistanceMonitoringZone)new DistanceMonitoringSingleZone(data, referenceImage, rotate)
                : new DistanceMonitoringDualZone(data, referenceImage, rotate);
        }

        /// <summary>
        /// Makes the zones of the settings' measurement zones (their results cleared) against
        /// ReferenceImage and finds their references; the image size is recorded in the settings.
        /// </summary>
        public void CreateZones(MeasurementSettings settings, bool rotate)
        {
            var zones = new List<DistanceMonitoringZone>();
            if (settings != null)
            {
                ExclusiveNativeBuffer reference = ReferenceImage;
                if (reference != null)
                {
                    settings.ReferenceImageSize = new Size(reference.ColumnsInUse, reference.RowsInUse);
                }
                foreach (MeasurementData data in settings.MeasurementZones.Where(z => z.Reticles.Count > 0))
                {
                    data.ClearResult();
                    DistanceMonitoringZone zone = CreateZone(data, reference, rotate);
                    if (!zone.ProcessReferenceImageProfiles())
                    {
                        log.Warn("Measurement zone {0} finds no reference in the reference image", data.Id);
                    }
                    zones.Add(zone);
                }
            }
            lock (m_Lock)
            {
                m_Zones = zones;
                m_Settings = settings;
                m_Rotate = rotate;
            }
            log.Info("{0} measurement zones created", zones.Count);
        }

        /// <summary>
        /// Measures every zone in the live image of the repeat <paramref name="repeatCount"/>,
        /// whose content lies at the registration from the reference. Each zone's data gets its
        /// result (text in the user's units); failed ones go on DefectHistory. A change of
        /// <paramref name="rotate"/> makes the zones anew. Returns the failed zones' results, each
        /// at its zone's index (null for a zone in tolerance); null when no zone failed or nothing
        /// is measured (no zones, or measuring is switched off for debugging).
        /// </summary>
        public IMeasurementResult[] DoMeasure(ExclusiveNativeBuffer liveImage, int repeatCount, int registrationX, int registrationY, bool rotate)
        {
            var settings = ServiceExtensions.Settings?[SettingsType.DistanceMonitoring] as IDistanceMonitoringSettings;
            if (settings != null && settings.DebugDisableMeasurement)
            {
                return null;
            }
            bool rebuild;
            lock (m_Lock)
            {
                rebuild = rotate != m_Rotate && m_Settings != null;
            }
            if (rebuild)
            {
                CreateZones(m_Settings, rotate);
            }

            IReadOnlyList<DistanceMonitoringZone> zones = Zones;
            if (zones.Count == 0 || liveImage == null)
            {
                return null;
            }

            bool metric = (ServiceExtensions.Settings?[SettingsType.UserIO] as IUserIOSettings)?.Metric ?? true;
            var results = new IMeasurementResult[zones.Count];
            for (int i = 0; i < zones.Count; i++)
            {
                DistanceMonitoringZone zone = zones[i];
                DateTime start = DateTime.UtcNow;
                MeasurementResult result = zone.Measure(liveImage, registrationX, registrationY);
                result.CreateCsvString(zone.Data.Id, (DateTime.UtcNow - start).TotalMilliseconds);
                zone.Data.SetResult(result.Failed, MeasurementResult.ToDisplayString(result.Succeeded, result.MeasurementError,
                    result.IsAbsolute ? result.MeasuredDistance : result.DifferenceInMillimeter, metric, result.IsAbsolute), repeatCount);
                if (result.Failed)
                {
                    AddToDefectHistory(DefectHistoryElement.FromResult(result, zone.Data.Id, repeatCount));
                }
                results[i] = result;
            }
            WriteCsv(results);
            return results.Any(r => r.Failed) ? results.Select(r => r.Failed ? r : null).ToArray() : null;
        }

        /// <summary>
        /// Pushes the element; past MaximumDefectHistory the oldest are dropped.
        /// </summary>
        public void AddToDefectHistory(DefectHistoryElement element)
        {
            DefectHistory.Push(element);
            if (DefectHistory.Count <= MaximumDefectHistory)
            {
                return;
            }
            var newest = new DefectHistoryElement[MaximumDefectHistory];
            int count = DefectHistory.TryPopRange(newest);
            DefectHistory.Clear();
            if (count > 0)
            {
                DefectHistory.PushRange(newest.Take(count).Reverse().ToArray());
            }
        }

        private string m_CsvFile;

        /// <summary>
        /// True when there are zones whose results the measurement results window can show.
        /// </summary>
        public bool HasVisibleContent => Zones.Count > 0;

        /// <summary>
        /// Starts measuring for a new inspection: the failures of the last one are dropped.
        /// </summary>
        public void Start()
        {
            DefectHistory.Clear();
            log.Info("Distance monitoring started with {0} zones", Zones.Count);
        }

        /// <summary>
        /// Starts a new results file in the reports folder (DistanceMonitoring_yyyyMMdd_HHmmss.csv,
        /// one line a zone and repeat); the results of DoMeasure are appended to it.
        /// </summary>
        public void ResetCsvFile()
        {
            string file = Path.Combine(TubeSystem.nqDirectory.pathReports, $"DistanceMonitoring_{DateTime.Now:yyyyMMdd_HHmmss}.csv");
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, "Zone;Distance;Measured;Difference;Time ms" + Environment.NewLine);
                m_CsvFile = file;
            }
            catch (Exception ex)
            {
                log.Warn(ex, "Couldn't create the distance monitoring file {0}", file);
                m_CsvFile = null;
            }
        }

        private void WriteCsv(IMeasurementResult[] results)
        {
            string file = m_CsvFile;
            if (file == null)
            {
                return;
            }
            try
            {
                File.AppendAllLines(file, results.Select(r => r.CsvString));
            }
            catch (IOException ex)
            {
                log.Warn(ex, "Couldn't write to {0}", file);
            }
        }

        /// <summary>
        /// Measures the zones again after a failure: in the previous repeat's image at its X
        /// registration, and a zone that fails there once more in the live image. True when every
        /// zone passes in one of the two; false when a zone fails in both or there are no zones.
        /// </summary>
        public bool ReMeasure(ExclusiveNativeBuffer previousImage, ExclusiveNativeBuffer liveImage, int registrationXPrev, int registrationX, int registrationY)
        {
            IReadOnlyList<DistanceMonitoringZone> zones = Zones;
            if (zones.Count == 0)
            {
                return false;
            }
            return zones.All(zone => !zone.Measure(previousImage, registrationXPrev, registrationY).Failed
                                     || (liveImage != null && !zone.Measure(liveImage, registrationX, registrationY).Failed));
        }
    }
}
