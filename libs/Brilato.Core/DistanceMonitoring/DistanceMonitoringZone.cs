using System;
using System.Drawing;
using System.Linq;
using Brilato.Core.GrayValueProfile;
using Native;
using NLog;
using TubeContracts.Configuration;
using TubeContracts.Enums;
using TubeContracts.Inspection.Features.Measurement;

namespace Brilato.Core.DistanceMonitoring
{
    /// <summary>
    /// A measurement zone at work: it finds the edges (or, icon based, the patches) of its
    /// reticles in the reference image, and measures where they are in a live image of a repeat.
    /// The zone's coordinates are those of the reference image as shown, turned by 180 degrees
    /// when the live image is rotated; the zone maps them onto the unrotated images. Positions are
    /// compared in image pixels; the differences are reported in millimetres in the direction of
    /// the image as shown.
    /// </summary>
    public abstract class DistanceMonitoringZone
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();
        private static readonly IDistanceMonitoringSettings s_DefaultSettings = new SystemSettings.nqSystemSettingDistanceMonitoring();

        private readonly ReticleReference[] m_References;

        protected DistanceMonitoringZone(MeasurementData data, ExclusiveNativeBuffer referenceImage, bool rotate)
        {
            Data = data ?? throw new ArgumentNullException(nameof(data));
            ReferenceImage = referenceImage;
            Rotate = rotate;
            m_References = new ReticleReference[data.Reticles.Count];
        }

        public MeasurementData Data { get; }

        public ExclusiveNativeBuffer ReferenceImage { get; }

        /// <summary>
        /// True when the zone's coordinates are those of the image turned by 180 degrees.
        /// </summary>
        public bool Rotate { get; }

        /// <summary>
        /// The registered distance monitoring settings, else their defaults.
        /// </summary>
        protected static IDistanceMonitoringSettings Settings =>
            JalbeNix.ServiceRegistry.ServiceExtensions.Settings?[JalbeNix.ServiceRegistry.ServiceContracts.SettingsType.DistanceMonitoring] as IDistanceMonitoringSettings
            ?? s_DefaultSettings;

        /// <summary>
        /// Vertical zones measure along x (their edges are vertical), horizontal ones along y.
        /// </summary>
        protected bool AlongX => Data.Orientation == MeasurementOrientation.Vertical;

        private bool IconBased => Data.ProcessingMethod == DistanceMonitoringProcessingMethod.IconBasedRegistration;

        /// <summary>
        /// The reference of each reticle found by ProcessReferenceImageProfiles; null where none
        /// was found.
        /// </summary>
        protected ReticleReference[] References => m_References;

        /// <summary>
        /// The processing area of the reticle in the pixels of the unrotated image.
        /// </summary>
        public Rectangle ImageArea(ReticleData reticle, ExclusiveNativeBuffer image)
        {
            Rectangle area = reticle.ProcessingArea;
            if (!Rotate)
            {
                return area;
            }
            return new Rectangle(image.ColumnsInUse - area.Right, image.RowsInUse - area.Bottom, area.Width, area.Height);
        }

        /// <summary>
        /// Finds every reticle's reference in the reference image: with edge detection the edge
        /// nearest to the reticle's centre, icon based the processing area's pixels, which need a
        /// contrast of the edge threshold. The zone is valid when every reticle lies within the
        /// image and has its reference; Data.ReferenceFailed is set to the opposite.
        /// </summary>
        public bool ProcessReferenceImageProfiles()
        {
            bool valid = ReferenceImage != null && Data.Reticles.Count > 0;
            for (int i = 0; i < m_References.Length; i++)
            {
                m_References[i] = valid ? FindReference(Data.Reticles[i]) : null;
                valid &= m_References[i] != null;
            }
            Data.ReferenceFailed = !valid;
            return valid;
        }

        /// <summary>
        /// The profile of the reticle in the reference image as shown (turned round when rotated),
        /// with its edges and the one nearest the centre selected: of the last reticle when
        /// <paramref name="lastReticle"/> (a dual zone's second one; a zone of one reticle has only
        /// that), else of the first. Null without image or reticles.
        /// </summary>
        public GrayValueProfile1D ProcessReferenceImageProfile(ExclusiveNativeBuffer referenceImage, bool lastReticle)
        {
            if (referenceImage == null || Data.Reticles.Count == 0)
            {
                return null;
            }
            ReticleData reticle = lastReticle ? Data.Reticles.Last() : Data.Reticles.First();
            Rectangle area = ImageArea(reticle, referenceImage);
            if (area.Width <= 0 || area.Height <= 0)
            {
                return null;
            }
            GrayValueProfile1D profile = Profile(referenceImage, area, Rotate);
            profile.SelectedEdge = profile.NearestEdge((profile.Length - 1) / 2.0, 0);
            return profile;
        }

        /// <summary>
        /// Measures the zone in the live image of a repeat whose content lies
        /// <paramref name="registrationX"/>, <paramref name="registrationY"/> pixels from the
        /// reference: each reticle's area is searched where the registration puts it.
        /// </summary>
        public MeasurementResult Measure(ExclusiveNativeBuffer liveImage, int registrationX, int registrationY)
        {
            if (liveImage == null)
            {
                throw new ArgumentNullException(nameof(liveImage));
            }
            var measurements = new ReticleMeasurement[m_References.Length];
            for (int i = 0; i < measurements.Length; i++)
            {
                measurements[i] = m_References[i] == null
                    ? MeasureWithoutReference(Data.Reticles[i], liveImage, registrationX, registrationY, i)
                    : MeasureReticle(m_References[i], liveImage, registrationX, registrationY, i);
            }
            MeasurementResult result = Evaluate(measurements);
            log.Trace("Zone {0}: {1} {2}", Data.Id, result.MeasurementError, result.ToDisplayString());
            return result;
        }

        /// <summary>
        /// Makes the zone's result of its reticles' measurements.
        /// </summary>
        protected abstract MeasurementResult Evaluate(ReticleMeasurement[] measurements);

        /// <summary>
        /// Sets the result's difference and fails it when the difference is outside the tolerances.
        /// </summary>
        protected void ApplyTolerance(MeasurementResult result, double differenceInMillimeter)
        {
            result.SetDifferenceInMillimeter(differenceInMillimeter);
            result.MeasurementError = differenceInMillimeter < Data.NegativeToleranceInMillimeter || differenceInMillimeter > Data.PositiveToleranceInMillimeter
                ? MeasurementFailure.OutOfTolerance
                : MeasurementFailure.Success;
        }

        /// <summary>
        /// A difference along the image in the direction of the image as shown.
        /// </summary>
        protected double ShownDirection(double imageDifference)
        {
            return Rotate ? -imageDifference : imageDifference;
        }

        private GrayValueProfile1D Profile(ExclusiveNativeBuffer image, Rectangle area, bool reverse)
        {
            IDistanceMonitoringSettings settings = Settings;
            GrayValueProfile1D profile = GrayValueProfile1D.FromImage(image, area, Data.Orientation, Data.EvaluationMode, settings.ColorChannel, reverse);
            profile.Filter(settings.FilterType);
            profile.FindEdges(Data.EdgeThreshold, settings.MinimumGradientPerEdgePixel, settings.EdgeDetectionMethod);
            return profile;
        }

        private static bool InsideImage(Rectangle area, ExclusiveNativeBuffer image)
        {
            return area.Width > 0 && area.Height > 0 && area.Left >= 0 && area.Top >= 0 &&
                   area.Right <= image.ColumnsInUse && area.Bottom <= image.RowsInUse;
        }

        private ReticleReference FindReference(ReticleData reticle)
        {
            Rectangle area = ImageArea(reticle, ReferenceImage);
            if (!InsideImage(area, ReferenceImage) || (AlongX ? area.Width : area.Height) < 3)
            {
                return null;
            }
            if (IconBased)
            {
                double[] icon = GrayValues(ReferenceImage, area);
                return icon.Max() - icon.Min() >= Data.EdgeThreshold ? new ReticleReference(area, icon) : null;
            }
            GrayValueProfile1D profile = Profile(ReferenceImage, area, false);
            GrayValueEdge edge = profile.NearestEdge((profile.Length - 1) / 2.0, 0);
            return edge == null ? null : new ReticleReference(area, edge.Position, edge.Polarity);
        }

        private double[] GrayValues(ExclusiveNativeBuffer image, Rectangle area)
        {
            byte[] pixels = GrayValueProfile1D.ReadArea(image, area);
            GrayValueProfileChannelIndex channel = Settings.ColorChannel;
            var values = new double[area.Width * area.Height];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = GrayValueProfile1D.ChannelValue(pixels, i * 4, channel);
            }
            return values;
        }

        private static MeasurementFailure NotFound(int reticleIndex)
        {
            return reticleIndex == 0 ? MeasurementFailure.EdgesNotFound : MeasurementFailure.PatnerEdgesNotFound;
        }

        private ReticleMeasurement MeasureReticle(ReticleReference reference, ExclusiveNativeBuffer liveImage, int registrationX, int registrationY, int reticleIndex)
        {
            Rectangle area = reference.Area;
            area.Offset(registrationX, registrationY);
            double start = AlongX ? reference.Area.Left : reference.Area.Top;
            if (reference.Icon != null)
            {
                return MeasureIcon(reference, area, liveImage, start);
            }

            GrayValueProfile1D profile = Profile(liveImage, area, false);
            GrayValueEdge edge = profile.NearestEdge(reference.EdgePosition, reference.Polarity);
            if (edge == null)
            {
                return new ReticleMeasurement(NotFound(reticleIndex));
            }
            return new ReticleMeasurement(edge.Position - reference.EdgePosition, start + reference.EdgePosition);
        }

        /// <summary>
        /// Without a reference only the edge nearest the centre can be found; its offset is unknown.
        /// </summary>
        private ReticleMeasurement MeasureWithoutReference(ReticleData reticle, ExclusiveNativeBuffer liveImage, int registrationX, int registrationY, int reticleIndex)
        {
            if (IconBased)
            {
                return new ReticleMeasurement(MeasurementFailure.Incomplete);
            }
            Rectangle area = ImageArea(reticle, liveImage);
            area.Offset(registrationX, registrationY);
            if (area.Width <= 0 || area.Height <= 0)
            {
                return new ReticleMeasurement(MeasurementFailure.Incomplete);
            }
            GrayValueProfile1D profile = Profile(liveImage, area, false);
            GrayValueEdge edge = profile.NearestEdge((profile.Length - 1) / 2.0, 0);
            if (edge == null)
            {
                return new ReticleMeasurement(NotFound(reticleIndex));
            }
            double start = AlongX ? area.Left - registrationX : area.Top - registrationY;
            return new ReticleMeasurement(MeasurementFailure.Incomplete) { Position = start + edge.Position };
        }

        /// <summary>
        /// Searches the icon within the search size around its area by normalised cross
        /// correlation; the best match is refined along the measuring direction by a parabola and
        /// rounded to the upsampling scale (scale 1: whole pixels).
        /// </summary>
        private ReticleMeasurement MeasureIcon(ReticleReference reference, Rectangle area, ExclusiveNativeBuffer liveImage, double start)
        {
            int searchX = Data.IconBasedRegistrationSearchSizeXInPixel;
            int searchY = Data.IconBasedRegistrationSearchSizeYInPixel;
            Rectangle roi = Rectangle.Inflate(area, searchX, searchY);
            double[] live = GrayValues(liveImage, roi);
            double[] icon = reference.Icon;
            int w = area.Width, h = area.Height;

            var correlation = new double[2 * searchX + 1, 2 * searchY + 1];
            int bestX = 0, bestY = 0;
            double best = double.MinValue;
            for (int dy = -searchY; dy <= searchY; dy++)
            {
                for (int dx = -searchX; dx <= searchX; dx++)
                {
                    double c = Correlate(icon, live, roi.Width, searchX + dx, searchY + dy, w, h);
                    correlation[dx + searchX, dy + searchY] = c;
                    if (c > best)
                    {
                        best = c;
                        bestX = dx;
                        bestY = dy;
                    }
                }
            }

            int whole = AlongX ? bestX : bestY;
            int search = AlongX ? searchX : searchY;
            double sub = 0;
            if (Math.Abs(whole) < search)
            {
                double a = AlongX ? correlation[bestX + searchX - 1, bestY + searchY] : correlation[bestX + searchX, bestY + searchY - 1];
                double c = AlongX ? correlation[bestX + searchX + 1, bestY + searchY] : correlation[bestX + searchX, bestY + searchY + 1];
                double denominator = a - 2 * best + c;
                sub = denominator < 0 ? Math.Max(-0.5, Math.Min(0.5, (a - c) / (2 * denominator))) : 0;
            }
            int scale = Math.Max(1, AlongX ? Settings.IconBasedUpSamplingScaleX : Settings.IconBasedUpSamplingScaleY);
            sub = Math.Round(sub * scale) / scale;

            double millimeterPerPixel = DistanceMonitoring.MillimeterPerPixel;
            var iconResult = new IconBasedMeasurementResult
            {
                RegistrationQuality = best,
                RegistrationQualityOK = best >= Data.IconBasedMinimumRegistrationQualityPercentage,
                RegistrationOffsetOK = Math.Abs(bestX) < searchX && Math.Abs(bestY) < searchY,
                RegistrationOffsetInMillimeter = ShownDirection(whole) * millimeterPerPixel,
                UpsamplingOffsetInMillimeter = ShownDirection(sub) * millimeterPerPixel,
                TotalOffsetInMillimeter = ShownDirection(whole + sub) * millimeterPerPixel,
                Roi = roi,
                InUse = true,
                IsVertical = Data.Orientation == MeasurementOrientation.Vertical
            };
            MeasurementFailure error = !iconResult.RegistrationOffsetOK ? MeasurementFailure.IconBasedRegistrationFailed
                : !iconResult.RegistrationQualityOK ? MeasurementFailure.IconBasedRegistrationQualityTooBad
                : MeasurementFailure.Success;
            double centre = start + ((AlongX ? w : h) - 1) / 2.0;
            return new ReticleMeasurement(whole + sub, centre) { Error = error, Icon = iconResult };
        }

        /// <summary>
        /// Normalised cross correlation of the icon (w × h) with the part of the live area (of
        /// width liveWidth) at (x, y): 1 for the same pattern, 0 when a side is flat.
        /// </summary>
        private static double Correlate(double[] icon, double[] live, int liveWidth, int x, int y, int w, int h)
        {
            int n = w * h;
            double iconMean = 0, liveMean = 0;
            for (int row = 0; row < h; row++)
            {
                for (int col = 0; col < w; col++)
                {
                    iconMean += icon[row * w + col];
                    liveMean += live[(y + row) * liveWidth + x + col];
                }
            }
            iconMean /= n;
            liveMean /= n;
            double cross = 0, iconVariance = 0, liveVariance = 0;
            for (int row = 0; row < h; row++)
            {
                for (int col = 0; col < w; col++)
                {
                    double a = icon[row * w + col] - iconMean;
                    double b = live[(y + row) * liveWidth + x + col] - liveMean;
                    cross += a * b;
                    iconVariance += a * a;
                    liveVariance += b * b;
                }
            }
            return iconVariance <= 0 || liveVariance <= 0 ? 0 : cross / Math.Sqrt(iconVariance * liveVariance);
        }

        /// <summary>
        /// What the reference image gave for a reticle: its processing area (image pixels) and its
        /// edge (position along the profile and polarity) or its icon (gray values, row by row).
        /// </summary>
        protected class ReticleReference
        {
            public ReticleReference(Rectangle area, double edgePosition, int polarity)
            {
                Area = area;
                EdgePosition = edgePosition;
                Polarity = polarity;
            }

            public ReticleReference(Rectangle area, double[] icon)
            {
                Area = area;
                Icon = icon;
            }

            public Rectangle Area { get; }

            public double EdgePosition { get; }

            public int Polarity { get; }

            public double[] Icon { get; }
        }

        /// <summary>
        /// What a live image gave for a reticle: how far its edge (or icon) lay from the reference,
        /// in image pixels after the registration, and where it lay along the repeat.
        /// </summary>
        protected class ReticleMeasurement
        {
            public ReticleMeasurement(MeasurementFailure error)
            {
                Error = error;
            }

            public ReticleMeasurement(double offset, double referencePosition)
            {
                Offset = offset;
                Position = referencePosition + offset;
            }

            public MeasurementFailure Error { get; set; }

            public double Offset { get; }

            /// <summary>
            /// Position along the measuring direction in the unrotated image, registration taken off.
            /// </summary>
            public double Position { get; set; }

            public IconBasedMeasurementResult Icon { get; set; }
        }
    }
}
