using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using TubeContracts.Enums;
using TubeContracts.Inspection;

namespace Brilato.Core.DistanceMonitoring
{
    /// <summary>
    /// A measurement zone of the job: its reticles (one: the position of an edge in the repeat is
    /// watched; two: the distance between the edges of the two), how it is measured and its
    /// tolerances, and the last result the measurement set. Zones of a multi zone share a ParentId
    /// above 0; a zone on its own has ParentId 0.
    /// </summary>
    public class MeasurementData : IMeasurementData
    {
        private readonly object m_ResultLock = new object();
        private bool m_Failed;
        private bool m_PreviousFailed;
        private string m_DisplayResult = string.Empty;
        private int m_ResultRepeatIndex = -1;

        public int Id { get; set; }

        public int ParentId { get; set; }

        public List<ReticleData> Reticles { get; set; } = new List<ReticleData>();

        /// <summary>
        /// The reticles as the contract's list; its items are the reticles themselves, so a change
        /// to an item changes the zone. Setting it takes over reticles of this class and copies
        /// others.
        /// </summary>
        [XmlIgnore]
        public IList<IReticleData> ReticlesGeneric
        {
            get { return Reticles.Cast<IReticleData>().ToList(); }
            set
            {
                Reticles = (value ?? new List<IReticleData>()).Select(r => r as ReticleData ?? new ReticleData
                {
                    Id = r.Id,
                    ParentId = r.ParentId,
                    Location = r.Location,
                    ProcessingAreaWidth = r.ProcessingAreaWidth,
                    ProcessingAreaHeight = r.ProcessingAreaHeight
                }).ToList();
            }
        }

        /// <summary>
        /// Lowest accepted difference from the reference, in millimetres (0 or negative).
        /// </summary>
        public double NegativeToleranceInMillimeter { get; set; } = -0.5;

        /// <summary>
        /// Highest accepted difference from the reference, in millimetres (0 or positive).
        /// </summary>
        public double PositiveToleranceInMillimeter { get; set; } = 0.5;

        public MeasurementOrientation Orientation { get; set; } = MeasurementOrientation.Vertical;

        public GrayValueProfileEvaluationMode EvaluationMode { get; set; } = GrayValueProfileEvaluationMode.AverageOfAll;

        public DistanceMonitoringProcessingMethod ProcessingMethod { get; set; } = DistanceMonitoringProcessingMethod.EdgeDetection;

        /// <summary>
        /// Gray value step an edge needs.
        /// </summary>
        public int EdgeThreshold { get; set; } = 40;

        /// <summary>
        /// How far the icon of a reticle is searched for across (x) and along (y) the web, in
        /// millimetres either way.
        /// </summary>
        public double IconBasedRegistrationHorizontalSearchSizeInMillimeter { get; set; } = 1.0;

        public double IconBasedRegistrationVerticalSearchSizeInMillimeter { get; set; } = 1.0;

        /// <summary>
        /// Lowest correlation (0 to 1) an icon must be found with.
        /// </summary>
        public double IconBasedMinimumRegistrationQualityPercentage { get; set; } = 0.7;

        /// <summary>
        /// The horizontal search size in pixels of the stripe camera (at least 1).
        /// </summary>
        [XmlIgnore]
        public int IconBasedRegistrationSearchSizeXInPixel => ToPixel(IconBasedRegistrationHorizontalSearchSizeInMillimeter);

        [XmlIgnore]
        public int IconBasedRegistrationSearchSizeYInPixel => ToPixel(IconBasedRegistrationVerticalSearchSizeInMillimeter);

        /// <summary>
        /// True when the zone finds no edges (or icons) in the reference image.
        /// </summary>
        [XmlIgnore]
        public bool ReferenceFailed { get; set; }

        /// <summary>
        /// Whether the last result failed.
        /// </summary>
        public bool Failed
        {
            get { lock (m_ResultLock) return m_Failed; }
        }

        private static int ToPixel(double millimeter)
        {
            return Math.Max(1, (int)Math.Round(millimeter / DistanceMonitoring.MillimeterPerPixel));
        }

        /// <summary>
        /// Stores the result of the repeat <paramref name="repeatIndex"/>. The first result of a
        /// new repeat keeps the failure of the one before, which GetResult reports as the earlier
        /// error; another result of the same repeat (a remeasurement) replaces the last.
        /// </summary>
        public void SetResult(bool failed, string displayResult, int repeatIndex)
        {
            lock (m_ResultLock)
            {
                if (repeatIndex != m_ResultRepeatIndex)
                {
                    m_PreviousFailed = m_Failed;
                    m_ResultRepeatIndex = repeatIndex;
                }
                m_Failed = failed;
                m_DisplayResult = displayResult ?? string.Empty;
            }
        }

        /// <summary>
        /// Stores the result of the next repeat.
        /// </summary>
        public void SetResult(bool failed, string displayResult)
        {
            lock (m_ResultLock)
            {
                SetResult(failed, displayResult, m_ResultRepeatIndex + 1);
            }
        }

        /// <summary>
        /// The text of the last result, and whether the result of the repeat before it failed.
        /// </summary>
        public string GetResult(out bool previousFailed)
        {
            lock (m_ResultLock)
            {
                previousFailed = m_PreviousFailed;
                return m_DisplayResult;
            }
        }

        /// <summary>
        /// Forgets the results.
        /// </summary>
        public void ClearResult()
        {
            lock (m_ResultLock)
            {
                m_Failed = false;
                m_PreviousFailed = false;
                m_DisplayResult = string.Empty;
                m_ResultRepeatIndex = -1;
            }
        }

        /// <summary>
        /// A copy with copies of the reticles and without results.
        /// </summary>
        public MeasurementData Copy()
        {
            return new MeasurementData
            {
                Id = Id,
                ParentId = ParentId,
                Reticles = Reticles.Select(r => r.Copy()).ToList(),
                NegativeToleranceInMillimeter = NegativeToleranceInMillimeter,
                PositiveToleranceInMillimeter = PositiveToleranceInMillimeter,
                Orientation = Orientation,
                EvaluationMode = EvaluationMode,
                ProcessingMethod = ProcessingMethod,
                EdgeThreshold = EdgeThreshold,
                IconBasedRegistrationHorizontalSearchSizeInMillimeter = IconBasedRegistrationHorizontalSearchSizeInMillimeter,
                IconBasedRegistrationVerticalSearchSizeInMillimeter = IconBasedRegistrationVerticalSearchSizeInMillimeter,
                IconBasedMinimumRegistrationQualityPercentage = IconBasedMinimumRegistrationQualityPercentage,
                ReferenceFailed = ReferenceFailed
            };
        }
    }
}
