using System.Drawing;
using TubeStorage.Xml;

namespace JalbeNix.PdfValidation.BitmapMerge
{
    /// <summary>
    /// How the rendered PDF is laid over the camera reference and how differences between them are
    /// marked; saved with the system (ReferenceValidationService). Tolerances and opacities run from
    /// 0 to 1.
    /// </summary>
    public class DifferenceMarkerSettings
    {
        [XmlSerializeNonPublic]
        private int m_ErrorColor = Color.Red.ToArgb();

        public int Version => 1;

        /// <summary>
        /// Differences are looked for and marked.
        /// </summary>
        public bool InspectionEnabled { get; set; } = true;

        /// <summary>
        /// Colour the differing pixels are painted in.
        /// </summary>
        public Color ErrorColor
        {
            get { return Color.FromArgb(m_ErrorColor); }
            set { m_ErrorColor = value.ToArgb(); }
        }

        /// <summary>
        /// Compare the brightness only, not the colours.
        /// </summary>
        public bool CompareGrey { get; set; }

        /// <summary>
        /// A pixel differs when the distance of its colours, as a share of the largest possible,
        /// is above this; the slider offers MinColorTolerance to MaxColorTolerance.
        /// </summary>
        public double ColorTolerance { get; set; } = 0.2;

        public double MinColorTolerance => 0.0;

        public double MaxColorTolerance => 1.0;

        /// <summary>
        /// Share of full brightness the camera image may be lighter or darker than the PDF without
        /// that counting as a difference.
        /// </summary>
        public double LightTolerance { get; set; } = 0.1;

        /// <summary>
        /// Differences smaller than a square of this many pixels are not marked (0: all are).
        /// </summary>
        public int ErosionSizeInPixel { get; set; } = 3;

        /// <summary>
        /// The camera image is shown faded to white and without the PDF, so the marks stand out.
        /// </summary>
        public bool ErrorsOnWhite { get; set; }

        /// <summary>
        /// Where the PDF is transparent (its gaps) the camera image is shown as it is and not
        /// compared.
        /// </summary>
        public bool IgnoreGaps { get; set; }

        /// <summary>
        /// Opacity of the PDF mask in mask mode.
        /// </summary>
        public double Opacity { get; set; } = 0.5;

        /// <summary>
        /// Opacity of the PDF over the camera image in the other modes.
        /// </summary>
        public double SelectedOpacity { get; set; } = 0.5;
    }
}
