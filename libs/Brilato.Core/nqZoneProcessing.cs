using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Brilato.Core.ImageProcessing;
using Brilato.Core.Inspection;
using ImageUI;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using Native;
using NLog;
using TubeContracts.Configuration;
using TubeContracts.Enums;
using TubeSystem;
using Image = Brilato.Core.ImageProcessing.Image;
using Region = Brilato.Core.ImageProcessing.Region;

namespace Brilato.Core
{
    /// <summary>
    /// The processing behind the zone editor, on one repeat of the reference image (the single
    /// repeat, taken by UpdateSingleRepeat) and the zone map drawn on it (see ZonePixelMapColors):
    /// <list type="bullet">
    /// <item>the overlay the editor shows: the repeat with the zones in their colours, the labels
    /// the automatic matrix detection found, or, while all zones are moved, the selection of all
    /// zones at its new place;</item>
    /// <item>the magic wand: the area of like grey values around a pressed point, not across drawn
    /// contours, with small holes closed and grown by the system's magic wand settings; what an
    /// earlier press selected is not selected again until ClearMagicWandBuffer;</item>
    /// <item>contours whose ends are joined to near ends of contours drawn before;</item>
    /// <item>the labels: areas at least AutoMatrixThreshold bright, large enough, separated by the
    /// contours of the zone map;</item>
    /// <item>moving all zones together: the selection of all zones (inverted on request), its
    /// bounds, and turning the inverted selection into a zone of its own;</item>
    /// <item>completing the editing: the drawn map becomes the job's zone map (ZoneMapService),
    /// erased pixels empty.</item>
    /// </list>
    /// Colours are compared without their alpha.
    /// </summary>
    public class nqZoneProcessing
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        private const int RgbMask = 0xFFFFFF;

        private readonly HashSet<int> m_SeparationColors;
        private readonly int m_MaskPenColor;

        private int m_Width;
        private int m_Height;
        private int m_ColumnsInUse;
        private int[] m_Repeat;
        private byte[] m_Gray;

        private byte[] m_Labels;
        private string m_LabelsKey;
        private byte[] m_MagicWand;
        private byte[] m_Selection;
        private int m_SelectionWidth;

        /// <summary>
        /// separationColors are the colours that part labels in a picture of the labels (besides
        /// the zone map's contour colour); maskPenColor is the colour of mask pixels in the zone
        /// map.
        /// </summary>
        public nqZoneProcessing(List<Color> separationColors, Color maskPenColor)
        {
            m_SeparationColors = new HashSet<int>((separationColors ?? new List<Color>()).Select(c => c.ToArgb() & RgbMask));
            m_SeparationColors.Add(ZonePixelMapColors.Contour.ToArgb() & RgbMask);
            m_MaskPenColor = maskPenColor.ToArgb() & RgbMask;
        }

        /// <summary>
        /// Grey values a pixel may differ from the one pressed with the magic wand and still be
        /// selected (the job's magic wand settings).
        /// </summary>
        public static byte MagicWandThreshold
        {
            get { return MagicWandSettings?.ThresholdAsGrayValue ?? 20; }
            set
            {
                if (MagicWandSettings != null)
                {
                    MagicWandSettings.ThresholdAsGrayValue = value;
                }
            }
        }

        /// <summary>
        /// Grey value from which a pixel belongs to a label (the job's automatic matrix detection
        /// settings).
        /// </summary>
        public byte AutoMatrixThreshold
        {
            get { return AutoMatrixSettings?.ThresholdAsGrayValue ?? 128; }
            set
            {
                if (AutoMatrixSettings != null)
                {
                    AutoMatrixSettings.ThresholdAsGrayValue = value;
                }
            }
        }

        /// <summary>
        /// The repeat the zones are drawn on; null before UpdateSingleRepeat found a reference.
        /// </summary>
        public Image SingleRepeatImage { get; private set; }

        /// <summary>
        /// Number of labels the last ExtractLabels found.
        /// </summary>
        public int LabelCount { get; private set; }

        /// <summary>
        /// The bounds of the selection of all zones (DetermineCurrentZoneBoundaries).
        /// </summary>
        private Rectangle ZoneBoundaries { get; set; }

        /// <summary>
        /// Takes the repeat selection of the reference image (IReferenceImageService) as the single
        /// repeat; an empty selection or no reference leaves none. Labels, selection and magic
        /// wand start anew.
        /// </summary>
        public void UpdateSingleRepeat(Rectangle selection)
        {
            ExclusiveNativeBuffer reference = (ServiceExtensions.Services[ServiceType.ReferenceImageService] as IReferenceImageService)?.ReferenceImage;
            ClearPixelMapMemoryData();
            if (reference == null || selection.Width <= 0 || selection.Height <= 0)
            {
                return;
            }

            var image = new Image(selection.Width, selection.Height, false, "SingleRepeat", false, true);
            BitmapData data = image.Lock();
            reference.Lock();
            try
            {
                reference.GetRectangle(selection, data.Scan0);
            }
            finally
            {
                reference.Unlock();
                image.Unlock(data);
            }
            SetRepeat(image, Math.Min(selection.Width, reference.ColumnsInUse - selection.X));
        }

        /// <summary>
        /// The overlay of the repeat in overlay (a new one when it is null or of another size) and
        /// the part of it to show: the columns in use.
        /// </summary>
        public (WpfImage, System.Windows.Rect) FillOverlayBuffer(System.Windows.Vector movement, bool selectionMode, Image drawnObjects, WpfImage overlay)
        {
            if (m_Repeat == null)
            {
                return (overlay ?? new WpfImage(1, 1), new System.Windows.Rect(0, 0, 1, 1));
            }

            int[] pixels = selectionMode ? ComposeSelection(new Point((int)Math.Round(movement.X), (int)Math.Round(movement.Y)))
                : ComposeZones(ReadPixels(drawnObjects));
            if (overlay == null || overlay.Width != m_Width || overlay.Height != m_Height)
            {
                overlay = new WpfImage(m_Width, m_Height);
            }

            using (var target = new ImagePointer(overlay))
            {
                for (int y = 0; y < m_Height; y++)
                {
                    unsafe
                    {
                        Marshal.Copy(pixels, y * m_Width, (IntPtr)target.GetLocationPointer(new Point(0, y)), m_Width);
                    }
                }
            }
            return (overlay, new System.Windows.Rect(0, 0, m_ColumnsInUse, m_Height));
        }

        /// <summary>
        /// The pixels of the magic wand pressed at imagePoint inside imageRect: the four-connected
        /// area whose grey values differ from the pressed one by at most MagicWandThreshold, not
        /// across the contours of drawnObjects, with holes up to the filling size closed and grown
        /// by the expansion size (GD.SystemSettings), less what earlier presses selected. Empty
        /// outside the repeat. zoneType is the zone the pixels are for, for the log.
        /// </summary>
        public Region MagicWandProcessing(Image drawnObjects, System.Windows.Point imagePoint, ZoneType zoneType, Rectangle imageRect)
        {
            var seed = new Point((int)Math.Floor(imagePoint.X), (int)Math.Floor(imagePoint.Y));
            Rectangle area = Rectangle.Intersect(imageRect, new Rectangle(0, 0, m_Width, m_Height));
            if (m_Gray == null || !area.Contains(seed))
            {
                return new Region();
            }

            int[] drawn = ReadPixels(drawnObjects);
            byte seedGray = m_Gray[seed.Y * m_Width + seed.X];
            int threshold = MagicWandThreshold;
            byte[] mask = Fill(area, seed, index => Math.Abs(m_Gray[index] - seedGray) <= threshold &&
                (drawn == null || !m_SeparationColors.Contains(drawn[index] & RgbMask)));

            MagicWandToolSettings tool = GD.SystemSettings.ZoneProcessingConfiguration.MagicWandToolSettings;
            Close(mask, m_Width, m_Height, tool.FillingHoleSizeInPixel);
            Grow(mask, m_Width, m_Height, tool.ExpansionSizeInPixel);

            if (m_MagicWand == null)
            {
                m_MagicWand = new byte[mask.Length];
            }
            for (int y = 0; y < m_Height; y++)
            {
                for (int x = 0; x < m_Width; x++)
                {
                    int index = y * m_Width + x;
                    if (!area.Contains(x, y) || m_MagicWand[index] != 0)
                    {
                        mask[index] = 0;
                    }
                    else if (mask[index] != 0)
                    {
                        m_MagicWand[index] = 255;
                    }
                }
            }

            Region region = Region.FromMask(mask, m_Width, m_Height, Point.Empty);
            log.Debug("Magic wand at {0} for the {1} zone: {2}", seed, zoneType, region);
            return region;
        }

        /// <summary>
        /// Forgets what the magic wand selected.
        /// </summary>
        public void ClearMagicWandBuffer()
        {
            m_MagicWand = null;
        }

        /// <summary>
        /// The line with each end moved onto the nearest end of the edge strokes drawn before when
        /// it lies no further away than the contour neighbourhood distance of the automatic matrix
        /// detection settings (10 pixels without them).
        /// </summary>
        public LineStruct PostProcessDrawnContour(LineStruct line, List<LineStruct> edgeStrokes)
        {
            int distance = AutoMatrixSettings?.ContourNeighbourhoodDetectionMaximumDistanceInPixel ?? 10;
            List<Point> ends = (edgeStrokes ?? new List<LineStruct>()).SelectMany(s => new[] { s.P1, s.P2 }).ToList();
            return new LineStruct(Snap(line.P1, ends, distance), Snap(line.P2, ends, distance), line.StrokeThickness);
        }

        /// <summary>
        /// Finds the labels in roi of the repeat: the four-connected areas at least
        /// AutoMatrixThreshold bright, not on a contour of the job's zone map, of at least the
        /// minimum blob size (and, by the settings' criterion, at least the minimum label width
        /// wide or high), with holes closed and grown by the settings' sizes, and, with the label
        /// top correction on, moved down by the label top shift (up when the view is rotated, as
        /// the label tops then point up). Nothing is done when the same threshold, roi and view
        /// were used the last time, unless forceExtraction.
        /// </summary>
        public void ExtractLabels(Rectangle roi, bool rotated, bool forceExtraction)
        {
            IZoneProcessingAutoMatrixDetectionSystemSettings settings = AutoMatrixSettings;
            roi.Intersect(new Rectangle(0, 0, m_Width, m_Height));
            if (m_Gray == null || settings == null || roi.Width <= 0 || roi.Height <= 0)
            {
                return;
            }

            string key = $"{settings.ThresholdAsGrayValue} {roi} {rotated}";
            if (!forceExtraction && key == m_LabelsKey)
            {
                return;
            }

            int[] zoneMap = CommittedZoneMap();
            byte threshold = settings.ThresholdAsGrayValue;
            var candidate = new byte[m_Width * m_Height];
            for (int y = roi.Top; y < roi.Bottom; y++)
            {
                for (int x = roi.Left; x < roi.Right; x++)
                {
                    int index = y * m_Width + x;
                    bool contour = zoneMap != null && m_SeparationColors.Contains(zoneMap[index] & RgbMask);
                    candidate[index] = (byte)(m_Gray[index] >= threshold && !contour ? 1 : 0);
                }
            }

            // One pass gives every four-connected label candidate a number, its area and bounds.
            var component = new int[candidate.Length];
            var keep = new List<bool> { false };
            var stack = new Stack<int>();
            for (int start = 0; start < candidate.Length; start++)
            {
                if (candidate[start] == 0 || component[start] != 0)
                {
                    continue;
                }
                int id = keep.Count, area = 0;
                int left = int.MaxValue, top = int.MaxValue, right = -1, bottom = -1;
                component[start] = id;
                stack.Push(start);
                while (stack.Count > 0)
                {
                    int i = stack.Pop();
                    int x = i % m_Width, y = i / m_Width;
                    area++;
                    left = Math.Min(left, x);
                    right = Math.Max(right, x);
                    top = Math.Min(top, y);
                    bottom = Math.Max(bottom, y);
                    foreach (int next in new[] { x > roi.Left ? i - 1 : -1, x < roi.Right - 1 ? i + 1 : -1, y > roi.Top ? i - m_Width : -1, y < roi.Bottom - 1 ? i + m_Width : -1 })
                    {
                        if (next >= 0 && candidate[next] != 0 && component[next] == 0)
                        {
                            component[next] = id;
                            stack.Push(next);
                        }
                    }
                }
                bool wideEnough = !settings.LabelExtractionBlobExclusionCriterionWidthOrHeight ||
                    right - left + 1 >= settings.MinimumLabelWidthInPixel || bottom - top + 1 >= settings.MinimumLabelWidthInPixel;
                keep.Add(area >= settings.LabelExtractionBlobMinimumSize && wideEnough);
            }

            var labels = new byte[candidate.Length];
            for (int i = 0; i < labels.Length; i++)
            {
                labels[i] = (byte)(keep[component[i]] ? 255 : 0);
            }
            int count = keep.Count(k => k);

            Close(labels, m_Width, m_Height, settings.FillingHoleSizeInPixel);
            Grow(labels, m_Width, m_Height, settings.ExpansionSizeInPixel);
            if (settings.LabelTopCorrectionEnabled && Math.Abs(settings.LabelTopShiftInPixel) >= settings.LabelTopCorrectionMinimumVerticalShiftInPixel)
            {
                labels = ShiftRows(labels, rotated ? -settings.LabelTopShiftInPixel : settings.LabelTopShiftInPixel);
            }

            m_Labels = labels;
            m_LabelsKey = key;
            LabelCount = count;
            log.Debug("{0} labels found in {1} at threshold {2}", count, roi, threshold);
        }

        /// <summary>
        /// Forgets the labels found.
        /// </summary>
        public void ResetAutoMatrixData()
        {
            m_Labels = null;
            m_LabelsKey = null;
            LabelCount = 0;
        }

        /// <summary>
        /// True when pixel x, y of the repeat belongs to a label found by ExtractLabels.
        /// </summary>
        public bool IsLabel(int x, int y)
        {
            return m_Labels != null && x >= 0 && y >= 0 && x < m_Width && y < m_Height && m_Labels[y * m_Width + x] != 0;
        }

        /// <summary>
        /// The drawn map becomes the job's zone map (ZoneMapService), erased pixels empty; the
        /// magic wand starts anew.
        /// </summary>
        public void CompleteEditing(Image drawnObjects)
        {
            int[] pixels = ReadPixels(drawnObjects);
            int eraser = ZonePixelMapColors.Eraser.ToArgb() & RgbMask;
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = (pixels[i] & RgbMask) == eraser ? ZonePixelMapColors.Empty.ToArgb() : pixels[i] | unchecked((int)0xFF000000);
            }

            using (var bitmap = new Bitmap(drawnObjects.Width, drawnObjects.Height, PixelFormat.Format32bppArgb))
            {
                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, bitmap.PixelFormat);
                Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
                bitmap.UnlockBits(data);
                (ServiceExtensions.Services[ServiceType.ZoneMapService] as ZoneMapService)?.SetZonePixelMap(bitmap);
            }
            ClearMagicWandBuffer();
        }

        /// <summary>
        /// Selects all zones: the zone pixels of drawnObjects and the area of the shapes (none when
        /// null), or, with invert, all the rest of the repeat.
        /// </summary>
        public void FillSelectionBuffer(Image drawnObjects, List<nqShape> shapes, bool invert)
        {
            int[] drawn = ReadPixels(drawnObjects);
            int width = drawnObjects.Width, height = drawnObjects.Height;
            var selection = new byte[width * height];
            var zones = new HashSet<int> { m_MaskPenColor, ZonePixelMapColors.Mask.ToArgb() & RgbMask, ZonePixelMapColors.Matrix.ToArgb() & RgbMask, ZonePixelMapColors.Secondary.ToArgb() & RgbMask };
            for (int i = 0; i < selection.Length; i++)
            {
                selection[i] = (byte)(zones.Contains(drawn[i] & RgbMask) ? 255 : 0);
            }

            if (shapes != null && shapes.Count > 0)
            {
                using (var picture = new Bitmap(width, height, PixelFormat.Format32bppArgb))
                {
                    using (Graphics g = Graphics.FromImage(picture))
                    {
                        g.SmoothingMode = SmoothingMode.None;
                        g.Clear(Color.Black);
                        foreach (nqShape shape in shapes)
                        {
                            var bounds = new Rectangle(shape.Location, shape.Size);
                            switch (shape.ShapeType)
                            {
                                case nqShapeType.Ellipse:
                                    g.FillEllipse(Brushes.White, bounds);
                                    break;
                                case nqShapeType.Polygon when shape.PolygonPoints != null && shape.PolygonPoints.Count >= 3:
                                    g.FillPolygon(Brushes.White, shape.PolygonPoints.ToArray());
                                    break;
                                default:
                                    g.FillRectangle(Brushes.White, bounds);
                                    break;
                            }
                        }
                    }
                    int[] filled = ReadPixels(new Image(picture, "shapes"));
                    for (int i = 0; i < selection.Length; i++)
                    {
                        if ((filled[i] & 0xFF) > 127)
                        {
                            selection[i] = 255;
                        }
                    }
                }
            }

            if (invert)
            {
                for (int i = 0; i < selection.Length; i++)
                {
                    selection[i] = (byte)(255 - selection[i]);
                }
            }

            m_Selection = selection;
            m_SelectionWidth = width;
        }

        /// <summary>
        /// The bounds of the selection (FillSelectionBuffer) and of the shapes; false when there
        /// is nothing to move.
        /// </summary>
        public bool DetermineCurrentZoneBoundaries(List<nqShape> shapes)
        {
            Rectangle bounds = Rectangle.Empty;
            if (m_Selection != null)
            {
                int height = m_Selection.Length / Math.Max(1, m_SelectionWidth);
                int left = int.MaxValue, top = int.MaxValue, right = -1, bottom = -1;
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < m_SelectionWidth; x++)
                    {
                        if (m_Selection[y * m_SelectionWidth + x] == 0)
                        {
                            continue;
                        }
                        left = Math.Min(left, x);
                        right = Math.Max(right, x);
                        top = Math.Min(top, y);
                        bottom = Math.Max(bottom, y);
                    }
                }
                if (right >= 0)
                {
                    bounds = Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
                }
            }
            foreach (nqShape shape in shapes ?? new List<nqShape>())
            {
                var shapeBounds = new Rectangle(shape.Location, shape.Size);
                bounds = bounds.IsEmpty ? shapeBounds : Rectangle.Union(bounds, shapeBounds);
            }

            ZoneBoundaries = bounds;
            return !bounds.IsEmpty;
        }

        /// <summary>
        /// The part of the zone map to copy when all zones move by shift: the zone boundaries;
        /// empty when there are none or there is no move.
        /// </summary>
        public Rectangle GetRoiForMovingAllZones(Point shift)
        {
            return shift.IsEmpty ? Rectangle.Empty : ZoneBoundaries;
        }

        /// <summary>
        /// Makes drawnObjects the selection as one zone: selected pixels in penColor, all others
        /// empty (white).
        /// </summary>
        public void InvertedPixelFromLabelImageToNewZone(Image drawnObjects, Color penColor)
        {
            if (m_Selection == null)
            {
                return;
            }
            int[] pixels = new int[drawnObjects.Width * drawnObjects.Height];
            int pen = penColor.ToArgb(), empty = ZonePixelMapColors.Empty.ToArgb();
            for (int i = 0; i < pixels.Length && i < m_Selection.Length; i++)
            {
                pixels[i] = m_Selection[i] != 0 ? pen : empty;
            }
            WritePixels(drawnObjects, pixels);
        }

        /// <summary>
        /// Forgets the selection of all zones and its bounds.
        /// </summary>
        public void ClearLabelBitmap()
        {
            m_Selection = null;
            ZoneBoundaries = Rectangle.Empty;
        }

        /// <summary>
        /// With the inspection's debug images on, saves the buffer to the debug folder as
        /// fileName; the buffer is disposed either way.
        /// </summary>
        public void DebugSaveImageFromBuffer(ExclusiveNativeBuffer buffer, string fileName)
        {
            using (buffer)
            {
                var inspection = ServiceExtensions.Settings?[SettingsType.Inspection] as IInspectionSettings;
                if (inspection == null || !inspection.GenerateDebugImages)
                {
                    return;
                }
                try
                {
                    Directory.CreateDirectory(nqDirectory.pathDebug);
                    using (Bitmap bitmap = buffer.ToBitmap())
                    {
                        bitmap.Save(Path.Combine(nqDirectory.pathDebug, fileName), Image.FormatOf(fileName));
                    }
                }
                catch (Exception ex)
                {
                    log.Warn(ex, "Debug image {0} not saved", fileName);
                }
            }
        }

        private static AutoMatrixDetectionSettings AutoMatrixSettings => ServiceExtensions.Settings?[SettingsType.AutoMatrix] as AutoMatrixDetectionSettings;

        private static AutoMatrixMagicWandToolSettings MagicWandSettings => ServiceExtensions.Settings?[SettingsType.AutoMatrixMagicWand] as AutoMatrixMagicWandToolSettings;

        private static ZoneProcessingSettings ZoneSettings => ServiceExtensions.Settings?[SettingsType.ZoneProcessing] as ZoneProcessingSettings ?? new ZoneProcessingSettings();

        private void SetRepeat(Image image, int columnsInUse)
        {
            SingleRepeatImage = image;
            m_Width = image.Width;
            m_Height = image.Height;
            m_ColumnsInUse = Math.Max(1, columnsInUse);
            m_Repeat = ReadPixels(image);
            m_Gray = new byte[m_Repeat.Length];
            for (int i = 0; i < m_Repeat.Length; i++)
            {
                m_Repeat[i] |= unchecked((int)0xFF000000);
                m_Gray[i] = ImageTask.Luminance(m_Repeat[i]);
            }
        }

        /// <summary>
        /// The repeat with the zones of drawn laid over it in the zone colours, the labels in the
        /// label colour and other drawn colours (contours) as they are.
        /// </summary>
        private int[] ComposeZones(int[] drawn)
        {
            ZoneProcessingSettings settings = ZoneSettings;
            double alpha = 1.0 - settings.PixelMapOverlayTransparency / 255.0;
            var tints = new Dictionary<int, Color>
            {
                { m_MaskPenColor, settings.MaskColor },
                { ZonePixelMapColors.Mask.ToArgb() & RgbMask, settings.MaskColor },
                { ZonePixelMapColors.Matrix.ToArgb() & RgbMask, settings.MatrixColor },
                { ZonePixelMapColors.Secondary.ToArgb() & RgbMask, settings.SecondaryZoneColor }
            };
            int empty = ZonePixelMapColors.Empty.ToArgb() & RgbMask, eraser = ZonePixelMapColors.Eraser.ToArgb() & RgbMask;
            var result = new int[m_Repeat.Length];
            for (int i = 0; i < result.Length; i++)
            {
                Color background = Color.FromArgb(m_Repeat[i]);
                int value = drawn != null && i < drawn.Length ? drawn[i] & RgbMask : empty;
                if (tints.TryGetValue(value, out Color tint))
                {
                    result[i] = ImageTask.CalculateOverlayPixel(background, tint, alpha, 1.0 - alpha).ToArgb();
                }
                else if (value != empty && value != eraser)
                {
                    result[i] = value | unchecked((int)0xFF000000);
                }
                else if (m_Labels != null && m_Labels[i] != 0)
                {
                    result[i] = ImageTask.CalculateOverlayPixel(background, settings.LabelColor, alpha / 2, 1.0 - alpha / 2).ToArgb();
                }
                else
                {
                    result[i] = m_Repeat[i];
                }
            }
            return result;
        }

        /// <summary>
        /// The repeat with the selection of all zones, moved by shift, in the label colour.
        /// </summary>
        private int[] ComposeSelection(Point shift)
        {
            ZoneProcessingSettings settings = ZoneSettings;
            double alpha = 1.0 - settings.PixelMapOverlayTransparency / 255.0;
            var result = (int[])m_Repeat.Clone();
            if (m_Selection == null || m_SelectionWidth != m_Width)
            {
                return result;
            }
            for (int y = 0; y < m_Height; y++)
            {
                int fromY = y - shift.Y;
                if (fromY < 0 || fromY >= m_Height)
                {
                    continue;
                }
                for (int x = 0; x < m_Width; x++)
                {
                    int fromX = x - shift.X;
                    if (fromX >= 0 && fromX < m_Width && m_Selection[fromY * m_Width + fromX] != 0)
                    {
                        int i = y * m_Width + x;
                        result[i] = ImageTask.CalculateOverlayPixel(Color.FromArgb(m_Repeat[i]), settings.LabelColor, alpha, 1.0 - alpha).ToArgb();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The job's zone map at the repeat's size, or null when it has another size.
        /// </summary>
        private int[] CommittedZoneMap()
        {
            var service = ServiceExtensions.Services[ServiceType.ZoneMapService] as ZoneMapService;
            if (service == null)
            {
                return null;
            }
            ExclusiveNativeBuffer map = service.ZonePixelMap;
            if (map.Width != m_Width || map.Height != m_Height)
            {
                return null;
            }
            map.Lock();
            try
            {
                using (Bitmap bitmap = map.ToBitmap(false))
                {
                    return ReadPixels(new Image(bitmap, "zone map"));
                }
            }
            finally
            {
                map.Unlock();
            }
        }

        /// <summary>
        /// The four-connected area around seed inside area of the pixels (by index in the repeat)
        /// that match, as a mask of the repeat's size (255 set).
        /// </summary>
        private byte[] Fill(Rectangle area, Point seed, Func<int, bool> matches)
        {
            var mask = new byte[m_Width * m_Height];
            var stack = new Stack<Point>();
            stack.Push(seed);
            while (stack.Count > 0)
            {
                Point p = stack.Pop();
                int index = p.Y * m_Width + p.X;
                if (!area.Contains(p) || mask[index] != 0 || !matches(index))
                {
                    continue;
                }
                mask[index] = 255;
                stack.Push(new Point(p.X + 1, p.Y));
                stack.Push(new Point(p.X - 1, p.Y));
                stack.Push(new Point(p.X, p.Y + 1));
                stack.Push(new Point(p.X, p.Y - 1));
            }
            return mask;
        }

        private static Point Snap(Point end, List<Point> ends, int distance)
        {
            Point best = end;
            double bestDistance = distance;
            foreach (Point candidate in ends)
            {
                double d = Math.Sqrt(Math.Pow(candidate.X - end.X, 2) + Math.Pow(candidate.Y - end.Y, 2));
                if (d <= bestDistance)
                {
                    best = candidate;
                    bestDistance = d;
                }
            }
            return best;
        }

        /// <summary>
        /// Closes holes up to size pixels (dilation then erosion with a square of that size).
        /// </summary>
        private static unsafe void Close(byte[] mask, int width, int height, int size)
        {
            if (size < 2)
            {
                return;
            }
            var scratch = new byte[mask.Length];
            fixed (byte* m = mask, s = scratch)
            {
                BinaryMorphology.Dilate(m, s, width, height, size | 1);
                BinaryMorphology.Erode(m, s, width, height, size | 1);
            }
        }

        /// <summary>
        /// Grows the mask by pixels on every side.
        /// </summary>
        private static unsafe void Grow(byte[] mask, int width, int height, int pixels)
        {
            if (pixels < 1)
            {
                return;
            }
            var scratch = new byte[mask.Length];
            fixed (byte* m = mask, s = scratch)
            {
                BinaryMorphology.Dilate(m, s, width, height, 2 * pixels + 1);
            }
        }

        private byte[] ShiftRows(byte[] mask, int rows)
        {
            var shifted = new byte[mask.Length];
            for (int y = 0; y < m_Height; y++)
            {
                int from = y - rows;
                if (from >= 0 && from < m_Height)
                {
                    Array.Copy(mask, from * m_Width, shifted, y * m_Width, m_Width);
                }
            }
            return shifted;
        }

        /// <summary>
        /// The pixels of a colour image as ARGB values, row after row (a grey pixel g as g, g, g).
        /// </summary>
        private static int[] ReadPixels(Image image)
        {
            if (image == null)
            {
                return null;
            }
            var pixels = new int[image.Width * image.Height];
            using (var source = new ImagePointer(image))
            {
                unsafe
                {
                    int index = 0;
                    for (int y = 0; y < image.Height; y++)
                    {
                        byte* row = source.GetLocationPointer(new Point(0, y));
                        for (int x = 0; x < image.Width; x++)
                        {
                            pixels[index++] = ImageTask.ReadArgb(row + x * source.BytesPerPixel, source.BytesPerPixel);
                        }
                    }
                }
            }
            return pixels;
        }

        private static void WritePixels(Image image, int[] pixels)
        {
            using (var target = new ImagePointer(image))
            {
                unsafe
                {
                    int index = 0;
                    for (int y = 0; y < image.Height; y++)
                    {
                        byte* row = target.GetLocationPointer(new Point(0, y));
                        for (int x = 0; x < image.Width; x++)
                        {
                            ImageTask.WriteArgb(row + x * target.BytesPerPixel, target.BytesPerPixel, pixels[index++]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// What an automatic matrix detection is to do.
        /// </summary>
        public class AutoMatrixDetectionAsyncTaskArguments
        {
            public bool DoLabelTopCorrection { get; set; }
            public bool DoLaneDetection { get; set; }
        }

        /// <summary>
        /// What an automatic matrix detection found; a null flag means that part was not asked
        /// for. LabelTopPosition is the first row of the repeat with a label, LaneDividerPositions
        /// the columns between the labels (the middle of each gap).
        /// </summary>
        public class AutoMatrixDetectionAsyncTaskResult
        {
            public bool? LabelTopCorrectionSucceeded { get; set; }
            public int LabelTopPosition { get; set; }
            public bool? LaneDetectionSucceeded { get; set; }
            public List<int> LaneDividerPositions { get; set; } = new List<int>();
        }

        private int m_DetectionsRunning;

        /// <summary>
        /// Zone processing is in use: the automatic matrix detection settings are on.
        /// </summary>
        public bool Enabled => AutoMatrixSettings?.Enabled ?? false;

        /// <summary>
        /// The detection runs on every new reference: it is enabled with label top correction or
        /// lane detection.
        /// </summary>
        public bool AutoMatrixDetectionEnabled => Enabled && (AutoMatrixSettings.LabelTopCorrectionEnabled || AutoMatrixSettings.LaneDetectionEnabled);

        /// <summary>
        /// True while a detection runs (on another thread); false when none does, and result is
        /// then null, since Run gives its result to its caller.
        /// </summary>
        public bool CheckIfAutoMatrixDetectionIsPending(ref AutoMatrixDetectionAsyncTaskResult result)
        {
            if (Volatile.Read(ref m_DetectionsRunning) > 0)
            {
                return true;
            }
            result = null;
            return false;
        }

        /// <summary>
        /// Finds the labels on the whole repeat of the current reference and from them the label
        /// top and the lane dividers, as asked; null when nothing was asked or there is no
        /// reference.
        /// </summary>
        public AutoMatrixDetectionAsyncTaskResult RunAutoMatrixDetection(AutoMatrixDetectionAsyncTaskArguments arguments)
        {
            if (!arguments.DoLabelTopCorrection && !arguments.DoLaneDetection)
            {
                return null;
            }

            Interlocked.Increment(ref m_DetectionsRunning);
            try
            {
                ReInitialize();
                if (m_Gray == null)
                {
                    return null;
                }

                ExtractLabels(new Rectangle(0, 0, m_ColumnsInUse, m_Height), false, true);
                var result = new AutoMatrixDetectionAsyncTaskResult();
                var labelRows = Enumerable.Range(0, m_Height).Where(y => Enumerable.Range(0, m_ColumnsInUse).Any(x => IsLabel(x, y))).ToList();
                if (arguments.DoLabelTopCorrection)
                {
                    result.LabelTopCorrectionSucceeded = labelRows.Count > 0;
                    result.LabelTopPosition = labelRows.Count > 0 ? labelRows[0] : 0;
                }
                if (arguments.DoLaneDetection)
                {
                    var labelColumns = Enumerable.Range(0, m_ColumnsInUse).Select(x => labelRows.Any(y => IsLabel(x, y))).ToArray();
                    int lastLabelColumn = -1;
                    for (int x = 0; x < labelColumns.Length; x++)
                    {
                        if (!labelColumns[x])
                        {
                            continue;
                        }
                        if (lastLabelColumn >= 0 && x - lastLabelColumn > 1)
                        {
                            result.LaneDividerPositions.Add((lastLabelColumn + x) / 2);
                        }
                        lastLabelColumn = x;
                    }
                    result.LaneDetectionSucceeded = lastLabelColumn >= 0;
                }
                log.Info("Automatic matrix detection: {0} labels, label top {1}, {2} lane dividers", LabelCount, result.LabelTopPosition, result.LaneDividerPositions.Count);
                return result;
            }
            finally
            {
                Interlocked.Decrement(ref m_DetectionsRunning);
            }
        }

        /// <summary>
        /// Takes the whole repeat of the current reference as the single repeat anew.
        /// </summary>
        public void ReInitialize()
        {
            ExclusiveNativeBuffer reference = (ServiceExtensions.Services[ServiceType.ReferenceImageService] as IReferenceImageService)?.ReferenceImage;
            UpdateSingleRepeat(reference == null ? Rectangle.Empty : new Rectangle(0, 0, reference.Width, reference.RowsInUse));
        }

        /// <summary>
        /// Empties the job's zone map (all white).
        /// </summary>
        public void DiscardZonePixelMap()
        {
            ExclusiveNativeBuffer map = (ServiceExtensions.Services[ServiceType.ZoneMapService] as ZoneMapService)?.ZonePixelMap;
            if (map == null)
            {
                return;
            }
            using (var white = new Bitmap(map.Width, map.Height))
            {
                using (Graphics g = Graphics.FromImage(white))
                {
                    g.Clear(Color.White);
                }
                (ServiceExtensions.Services[ServiceType.ZoneMapService] as ZoneMapService).SetZonePixelMap(white);
            }
        }

        /// <summary>
        /// Forgets the single repeat, the labels, the magic wand and the selection.
        /// </summary>
        public void ClearPixelMapMemoryData()
        {
            SingleRepeatImage?.Dispose();
            SingleRepeatImage = null;
            m_Repeat = null;
            m_Gray = null;
            m_Width = m_Height = m_ColumnsInUse = 0;
            ResetAutoMatrixData();
            ClearMagicWandBuffer();
            ClearLabelBitmap();
        }

        /// <summary>
        /// Loads the zone map of the job folder directory (ZonePixelMap.png), if it has one.
        /// </summary>
        public void ZonePixelMapFromFile(string directory)
        {
            string file = Path.Combine(directory, ZoneMapService.FileName);
            var service = ServiceExtensions.Services[ServiceType.ZoneMapService] as ZoneMapService;
            if (service == null || !File.Exists(file))
            {
                log.Info("No zone map in {0}", directory);
                return;
            }
            using (var bitmap = new Bitmap(file))
            {
                service.SetZonePixelMap(bitmap);
            }
        }
    }
}
