using System;
using System.Collections.Generic;
using System.Linq;
using Brilato.Core.Converter;
using System.Drawing;
using System.Xml.Serialization;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using TubeStorage.Xml;

namespace Brilato.Core
{
    /// <summary>
    /// How the zones are drawn and shown in the zone editor, kept with the system: the colours of
    /// the mask, matrix and secondary zones and of the labels found on the reference, how opaque
    /// the zone map is laid over it, the smallest shape, the pen size and its range, and the zone
    /// type chosen when the editor opens ("mask", "matrix" or "secondary"). The pen size is kept
    /// within its range.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class ZoneProcessingSettings : ObservableSettings, ISettings, IZoneProcessingSystemSettings
    {
        // The colours are stored as ARGB values.
        [XmlSerializeNonPublic]
        private int m_MaskColor = Color.Yellow.ToArgb();
        [XmlSerializeNonPublic]
        private int m_MatrixColor = Color.Magenta.ToArgb();
        [XmlSerializeNonPublic]
        private int m_SecondaryZoneColor = Color.Purple.ToArgb();
        [XmlSerializeNonPublic]
        private int m_LabelColor = Color.Cyan.ToArgb();

        private int m_MinimumRectangleBasedShapeSizeInPixel = 5;
        private byte m_PixelMapOverlayTransparency = 127;
        private int m_MinimumPenSize = 1;
        private int m_MaximumPenSize = 50;
        private int m_PenSize = 5;
        private string m_DefaultZoneTypeSelected = "mask";
        private bool m_TeachingEnabled;
        private int m_TeachDilation;

        /// <summary>
        /// Entries the lists of morphology sizes offer.
        /// </summary>
        private const int MorphValueCount = 16;

        public SettingsType[] Type => new[] { SettingsType.ZoneProcessing };

        public Settingsgroup Settingsgroup => Settingsgroup.Inspection;

        public string Name => "ZoneProcessing";

        [XmlIgnore]
        public Color MaskColor
        {
            get { return Color.FromArgb(m_MaskColor); }
            set { SetValue(ref m_MaskColor, value.ToArgb()); }
        }

        [XmlIgnore]
        public Color MatrixColor
        {
            get { return Color.FromArgb(m_MatrixColor); }
            set { SetValue(ref m_MatrixColor, value.ToArgb()); }
        }

        [XmlIgnore]
        public Color SecondaryZoneColor
        {
            get { return Color.FromArgb(m_SecondaryZoneColor); }
            set { SetValue(ref m_SecondaryZoneColor, value.ToArgb()); }
        }

        /// <summary>
        /// Colour of the labels the automatic matrix detection found.
        /// </summary>
        [XmlIgnore]
        public Color LabelColor
        {
            get { return Color.FromArgb(m_LabelColor); }
            set { SetValue(ref m_LabelColor, value.ToArgb()); }
        }

        /// <summary>
        /// Smallest width and height of a drawn rectangle or ellipse, at least one pixel.
        /// </summary>
        public int MinimumRectangleBasedShapeSizeInPixel
        {
            get { return m_MinimumRectangleBasedShapeSizeInPixel; }
            set { SetValue(ref m_MinimumRectangleBasedShapeSizeInPixel, Math.Max(1, value)); }
        }

        /// <summary>
        /// How much of the reference shows through the zone colours: 0 none, 255 all.
        /// </summary>
        public byte PixelMapOverlayTransparency
        {
            get { return m_PixelMapOverlayTransparency; }
            set { SetValue(ref m_PixelMapOverlayTransparency, value); }
        }

        /// <summary>
        /// The pen size range, in pixels; the minimum at least one, the maximum not below it.
        /// </summary>
        public int MinimumPenSize
        {
            get { return m_MinimumPenSize; }
            set
            {
                SetValue(ref m_MinimumPenSize, Math.Max(1, value));
                MaximumPenSize = Math.Max(m_MaximumPenSize, m_MinimumPenSize);
            }
        }

        public int MaximumPenSize
        {
            get { return m_MaximumPenSize; }
            set
            {
                SetValue(ref m_MaximumPenSize, Math.Max(m_MinimumPenSize, value));
                PenSize = m_PenSize;
            }
        }

        /// <summary>
        /// Width of the pen and the eraser, within MinimumPenSize and MaximumPenSize.
        /// </summary>
        public int PenSize
        {
            get { return m_PenSize; }
            set { SetValue(ref m_PenSize, Math.Max(m_MinimumPenSize, Math.Min(m_MaximumPenSize, value))); }
        }

        public string DefaultZoneTypeSelected
        {
            get { return m_DefaultZoneTypeSelected; }
            set { SetValue(ref m_DefaultZoneTypeSelected, value ?? string.Empty); }
        }

        /// <summary>
        /// Whether the zones may be taught, and by how many pixels a taught zone is dilated.
        /// </summary>
        public bool TeachingEnabled
        {
            get { return m_TeachingEnabled; }
            set { SetValue(ref m_TeachingEnabled, value); }
        }

        public int TeachDilation
        {
            get { return m_TeachDilation; }
            set { SetValue(ref m_TeachDilation, value); }
        }

        /// <summary>
        /// The texts of the morphology sizes, in the order of PixelToSelectedIndexConverter: the
        /// size in pixels and in millimetres of web (written with format).
        /// </summary>
        public static List<string> GetPossibleMorphValues(string format)
        {
            return Enumerable.Range(0, MorphValueCount).Select(index =>
            {
                int pixels = PixelToSelectedIndexConverter.Instance.ConvertBack(index);
                return $"{pixels} px ({(pixels * GD.Settings.CameraResolution_mm).ToString(format)} mm)";
            }).ToList();
        }

        /// <summary>
        /// Copies the values of another ZoneProcessingSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is ZoneProcessingSettings source)
            {
                MaskColor = source.MaskColor;
                MatrixColor = source.MatrixColor;
                SecondaryZoneColor = source.SecondaryZoneColor;
                LabelColor = source.LabelColor;
                MinimumRectangleBasedShapeSizeInPixel = source.MinimumRectangleBasedShapeSizeInPixel;
                PixelMapOverlayTransparency = source.PixelMapOverlayTransparency;
                MinimumPenSize = source.MinimumPenSize;
                MaximumPenSize = source.MaximumPenSize;
                PenSize = source.PenSize;
                DefaultZoneTypeSelected = source.DefaultZoneTypeSelected;
                TeachingEnabled = source.TeachingEnabled;
                TeachDilation = source.TeachDilation;
            }
        }
    }
}
