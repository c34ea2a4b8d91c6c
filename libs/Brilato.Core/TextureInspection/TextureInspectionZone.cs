/*
 * Inspects one zone as texture and paints the result into an overlay. The constructor computes the
 * mean and the range of the reference pixels in Gray, then draws once. DrawInto paints the grey
 * reference, a contrast image or the blob pixels, then a one-pixel frame. It looks up the texture
 * settings again on every draw, so a change to the tolerance or to the chosen overlay shows on the
 * next draw, while the mean and range stay fixed from construction.
 */
using System;
using System.Drawing;
using System.Linq;
using Brilato.Core.ImageProcessing;
using Brilato.Core.Inspection;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using Native;
using TubeContracts.Configuration.Inspection;
using TubeContracts.Enums.Inspection;

namespace Brilato.Core.TextureInspection
{
    /// <summary>
    /// A secondary rectangle inspected as texture: the reference in it is described by its mean
    /// grey value and its grey range; a pixel brighter (darker) than the mean by more than the
    /// tolerance, BlobsLightTolerancePercentage of the range (the job's texture settings), is a
    /// light (dark) blob pixel. Drawn as its frame and what the settings choose to show.
    /// </summary>
    public class TextureInspectionZone : EnhancedInspectionZoneBase
    {
        private static readonly int FrameColor = Color.Purple.ToArgb();
        private static readonly int LightColor = Color.Red.ToArgb();
        private static readonly int DarkColor = Color.Blue.ToArgb();

        /// <summary>
        /// Both are set once in the constructor; for a zone without pixels both stay 0.
        /// </summary>
        private readonly double m_Mean;
        private readonly int m_Range;

        public TextureInspectionZone(ExclusiveNativeBuffer reference, Rectangle zoneRect, WpfImage overlay)
            : base(reference, zoneRect)
        {
            // LINQ Average, Max and Min throw on an empty sequence, which is why this guard is
            // needed. An empty zone keeps mean 0 and range 0.
            if (Gray.Length > 0)
            {
                m_Mean = Gray.Average(g => (double)g);
                m_Range = Gray.Max() - Gray.Min();
            }
            // Called last, so the mean and range are in place before anything is drawn.
            Draw(overlay);
        }

        protected override void DrawInto(ImagePointer target)
        {
            ITextureInspectionSettings settings = Settings;
            SelectedTextureInspectionOverlayImage shown = settings.SelectedOverlayImage;
            // Example: a range of 80 and a percentage of 25 give a tolerance of 20. With mean 100,
            // pixels above 120 are light and pixels below 80 are dark.
            double tolerance = m_Range * settings.BlobsLightTolerancePercentage / 100.0;
            int width = ZoneRect.Width;
            for (int i = 0; i < Gray.Length; i++)
            {
                byte g = Gray[i];
                // Gray is laid out row by row, with the zone width as the row length. With width
                // 50, index 123 is x 23, y 2.
                int x = i % width, y = i / width;
                switch (shown)
                {
                    case SelectedTextureInspectionOverlayImage.Reference:
                        SetPixel(target, x, y, Color.FromArgb(g, g, g).ToArgb());
                        break;
                    case SelectedTextureInspectionOverlayImage.Texture:
                        // A distance from the mean equal to the full range maps to 255, and the
                        // result is capped at 255. Max(1, …) keeps a flat zone from dividing by
                        // zero. Example: mean 100, range 80 and g 140 give 40 × 255 / 80 = 127.
                        int contrast = (int)Math.Min(255, Math.Abs(g - m_Mean) * 255 / Math.Max(1, m_Range));
                        SetPixel(target, x, y, Color.FromArgb(contrast, contrast, contrast).ToArgb());
                        break;
                    case SelectedTextureInspectionOverlayImage.LightBlobs:
                    case SelectedTextureInspectionOverlayImage.DarkBlobs:
                    case SelectedTextureInspectionOverlayImage.AllBlobs:
                        // The comparisons are strict, so a pixel exactly at mean ± tolerance is
                        // not a blob. Pixels that are neither light nor dark are left untouched in
                        // the target.
                        bool light = shown != SelectedTextureInspectionOverlayImage.DarkBlobs && g > m_Mean + tolerance;
                        bool dark = shown != SelectedTextureInspectionOverlayImage.LightBlobs && g < m_Mean - tolerance;
                        if (light || dark)
                        {
                            SetPixel(target, x, y, light ? LightColor : DarkColor);
                        }
                        break;
                }
            }
            // The frame starts at Point.Empty because the target is addressed in zone-relative
            // coordinates, like the pixels above.
            DrawFrame(target, new Rectangle(Point.Empty, ZoneRect.Size), 1, FrameColor);
        }

        /// <summary>
        /// Falls back to a new TextureInspectionSettings with its defaults when the registry is
        /// absent or its texture entry does not implement ITextureInspectionSettings.
        /// </summary>
        private static ITextureInspectionSettings Settings =>
            ServiceExtensions.Settings?[SettingsType.TextureInspection] as ITextureInspectionSettings ?? new TextureInspectionSettings();
    }
}
