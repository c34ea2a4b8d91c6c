using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using Apitron.PDF.Kit;
using Apitron.PDF.Rasterizer.Configuration;
using NLog;
using Rasterizer = Apitron.PDF.Rasterizer;

namespace JalbeNix.PdfValidation.PdfHandling
{
    /// <summary>
    /// A PDF loaded for the validation: its pages, its layers (optional content) and colour
    /// separations, rendered at the resolution of the transformation settings, over the background
    /// colour and under the die cut. A change of a page, a layer or the settings is reported with
    /// PageChanged and DocumentChanged, and the pages render again when they are next asked for.
    /// </summary>
    public class PdfDocument : IDisposable
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private readonly PDFStreamManager m_Stream;
        private PdfDocument m_DieCut;

        /// <summary>
        /// The document as the PDF library holds it; the layers change its optional content
        /// configuration.
        /// </summary>
        internal readonly FixedDocument pdfDocument;

        internal readonly IPdfTransformationSettings transformationSettings;

        /// <summary>
        /// Loads the PDF file (or the file a URI names).
        /// </summary>
        public PdfDocument(string fileName, IPdfTransformationSettings settings)
            : this(new PDFStreamManager(fileName), fileName, settings)
        {
        }

        /// <summary>
        /// Loads a PDF from a stream, under the given name.
        /// </summary>
        public PdfDocument(Stream stream, string name, IPdfTransformationSettings settings)
            : this(new PDFStreamManager(stream, name), name, settings)
        {
        }

        private PdfDocument(PDFStreamManager stream, string name, IPdfTransformationSettings settings)
        {
            m_Stream = stream;
            FileName = name;
            transformationSettings = settings;
            pdfDocument = new FixedDocument(stream.Stream);

            Pages = Enumerable.Range(0, pdfDocument.Pages.Count).Select(i => new PdfPage(this, i)).ToArray();
            foreach (PdfPage page in Pages)
            {
                page.PropertyChanged += Page_PropertyChanged;
            }

            Separations = new PdfSeparations(pdfDocument);
            foreach (PdfSeparation separation in Separations.GetDocumentSeparations())
            {
                separation.PropertyChanged += (s, e) => Changed(PageRenderMode.All);
            }

            var groups = pdfDocument.OCProperties?.Groups?.ToList();
            if (groups != null && groups.Count > 0)
            {
                Layers = new PdfLayerGroup(groups, pdfDocument.OCProperties.DefaultConfiguration);
                SubscribeLayers(Layers);
            }

            settings.PropertyChanged += Settings_PropertyChanged;
        }

        /// <summary>
        /// Tells the pages which of their images are stale.
        /// </summary>
        public event Action<PageRenderMode> ReRender = mode => { };

        /// <summary>
        /// The document's pages or their rendering changed (pages on or off, copies, layers,
        /// separations, settings, die cut).
        /// </summary>
        public event Action<PdfDocument> DocumentChanged = document => { };

        /// <summary>
        /// The image of a page changed.
        /// </summary>
        public event Action<PdfDocument, PdfPage> PageChanged = (document, page) => { };

        public string FileName { get; }

        public PdfPage[] Pages { get; }

        public IPdfSeparations Separations { get; }

        /// <summary>
        /// The layer tree; null when the PDF has no optional content.
        /// </summary>
        public IPdfLayerComposit Layers { get; }

        /// <summary>
        /// The part of the rendered page that is used (the label), in pixels; empty for the whole
        /// page.
        /// </summary>
        public Rectangle LabelRectPX
        {
            get { return m_LabelRect; }
            set
            {
                if (m_LabelRect != value)
                {
                    m_LabelRect = value;
                    Changed(PageRenderMode.Crop);
                }
            }
        }
        private Rectangle m_LabelRect = Rectangle.Empty;

        /// <summary>
        /// Shift of the label while it is being dragged, taken over into LabelRectPX when the drag
        /// ends.
        /// </summary>
        public Point labelDeltaPX { get; set; }

        /// <summary>
        /// The colour the pages are rendered on; transparent for a die cut laid over others.
        /// </summary>
        public Color BackgroundColor
        {
            get { return m_BackgroundColor; }
            set
            {
                m_BackgroundColor = value;
                Changed(PageRenderMode.All);
            }
        }
        private Color m_BackgroundColor = Color.White;

        /// <summary>
        /// Uses the whole page again.
        /// </summary>
        public void ClearLabelRect()
        {
            m_LabelRect = Rectangle.Empty;
        }

        /// <summary>
        /// Lays the first page of the die cut over every page; null removes it.
        /// </summary>
        public void SetDieCut(PdfDocument dieCut)
        {
            m_DieCut = dieCut;
            Changed(PageRenderMode.All);
        }

        /// <summary>
        /// Renders a page with the layers that are on at the settings' resolution, on the
        /// background colour, with the die cut over it; null when the page can't be rendered.
        /// </summary>
        internal Bitmap RenderPage(int page)
        {
            try
            {
                Bitmap rendered;
                using (var document = new MemoryStream())
                {
                    pdfDocument.Save(document);
                    document.Position = 0;
                    using (var rasterizer = new Rasterizer.Document(document, null))
                    {
                        rendered = rasterizer.Pages[page].Render(new Resolution(transformationSettings.DpiX, transformationSettings.DpiY), new RenderingSettings { BackgroundColor = (uint)m_BackgroundColor.ToArgb() });
                    }
                }

                var result = new Bitmap(rendered.Width, rendered.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                using (Graphics graphics = Graphics.FromImage(result))
                {
                    graphics.Clear(m_BackgroundColor);
                    graphics.DrawImage(rendered, 0, 0, rendered.Width, rendered.Height);
                    Bitmap dieCut = m_DieCut?.RenderPage(0);
                    if (dieCut != null)
                    {
                        graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        graphics.DrawImage(dieCut, 0, 0, rendered.Width, rendered.Height);
                        dieCut.Dispose();
                    }
                }
                rendered.Dispose();
                return result;
            }
            catch (Exception e)
            {
                logger.Warn(e, "Page {0} of {1} couldn't be rendered", page, FileName);
                return null;
            }
        }

        public void Dispose()
        {
            transformationSettings.PropertyChanged -= Settings_PropertyChanged;
            pdfDocument.Dispose();
            m_Stream.Dispose();
        }

        private void SubscribeLayers(IPdfLayerComposit layer)
        {
            layer.LayerStateChanged += visible => Changed(PageRenderMode.All);
            foreach (IPdfLayerComposit child in layer.GetChildren())
            {
                SubscribeLayers(child);
            }
        }

        /// <summary>
        /// The resolution makes the pages render again, the other settings transform them again.
        /// </summary>
        private void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            bool resolution = e.PropertyName.StartsWith("Dpi") || e.PropertyName.StartsWith("Resolution");
            Changed(resolution ? PageRenderMode.All : PageRenderMode.Transform);
        }

        /// <summary>
        /// A page switched on or off or given other copies changes the document's layout; a new
        /// image changes only the page.
        /// </summary>
        private void Page_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(PdfPage.Enabled) || e.PropertyName == nameof(PdfPage.CopyCount))
            {
                DocumentChanged(this);
            }
            else
            {
                PageChanged(this, (PdfPage)sender);
            }
        }

        private void Changed(PageRenderMode mode)
        {
            ReRender(mode);
            DocumentChanged(this);
        }
    }
}
