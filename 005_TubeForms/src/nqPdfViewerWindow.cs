/*
 * Shows a PDF in a borderless viewer window placed at the secondary monitor's location, and prints
 * page ranges from it. Callers drive it from outside: OpenFile loads a document, ShowPreviousPage
 * and ShowNextPage move the viewer's navigator, and PrintPdf opens a print dialog. PrintPdf stores
 * the chosen range in m_from and m_to. PrintDocument_PrintPage then uses up that range, one page
 * per call. On closing, the document is detached and disposed so the file is no longer held open.
 */
using System;
using System.Windows.Forms;
using Apitron.PDF.Rasterizer;
using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.ServiceRegistry;
using TubeContracts.Enums;
using AuxiliaryFunctions;
using System.Drawing.Printing;
using Apitron.PDF.Rasterizer.Configuration;
using System.IO;
using System.Drawing;
using Brilato.Core;

namespace TubeForms
{
    public partial class nqPdfViewerWindow : Form
    {
        /// <summary>
        /// Returns 0 when no document is loaded, so callers can ask before OpenFile without an
        /// error.
        /// </summary>
        public int NumberOfPages
        {
            get { return (pdfViewer1.Document != null)? pdfViewer1.Document.Pages.Count : 0; }
        }

        private string m_fileName = String.Empty;
        private int m_from;
        private int m_to;

        public nqPdfViewerWindow()
        {
            InitializeComponent();
            // The window is always placed at the secondary monitor rectangle's location. It is
            // maximized there when a second monitor is available, and otherwise kept on top of
            // other windows instead.
            Rectangle screen = nqPresentation.SecondaryMonitorRectangle;
            Location = screen.Location;
            if (nqPresentation.SecondMonitorAvailable)
            {
                WindowState = FormWindowState.Maximized;
            }
            else
            {
                TopMost = true;
            }
        }

        public void OpenFile(string fileName)
        {
            m_fileName = fileName;
            // The stream is opened read-only with FileShare.Read, so other readers can still open
            // the file. The stream is owned by the Document and released when FormClosing disposes
            // it.
            pdfViewer1.Document = new Document(new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read), null);
        }

        public void ShowPreviousPage()
        {
            pdfViewer1.Document.Navigator.MoveBackward();
        }

        public void ShowNextPage()
        {
            pdfViewer1.Document.Navigator.MoveForward();
        }

        private void nqPdfViewerWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            Document doc = pdfViewer1.Document;
            pdfViewer1.Document = null; // it should be unloaded first
            doc.Dispose(); // just to release file handle
        }

        /// <summary>
        /// Both page limits are preset to the navigator's current page, whose 0-based index is
        /// converted to a 1-based number. That makes the dialog's range default to the visible
        /// page. Only a page range or the whole document can be chosen, since current-page,
        /// selection and print-to-file are switched off.
        /// </summary>
        public void PrintPdf()
        {
            if (pdfViewer1.Document != null && pdfViewer1.Document.Pages.Count > 0)
            {
                using (var printDocument = new PrintDocument())
                {
                    printDocument.PrinterSettings.MaximumPage = pdfViewer1.Document.Pages.Count;
                    printDocument.PrinterSettings.MinimumPage = 1;
                    printDocument.PrinterSettings.FromPage = pdfViewer1.Document.Navigator.CurrentIndex + 1;
                    printDocument.PrinterSettings.ToPage = pdfViewer1.Document.Navigator.CurrentIndex + 1;
                    PrintDialog dialog = new PrintDialog();
                    dialog.AllowSomePages = true;
                    dialog.AllowPrintToFile = false;
                    dialog.AllowCurrentPage = false;
                    dialog.AllowSelection = false;
                    dialog.Document = printDocument;
                    DialogResult result = dialog.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        // SomePages takes the dialog's bounds. Any other range, such as AllPages,
                        // prints from page 1 to Pages.Count. The results go into fields because
                        // the PrintPage handler runs separately for each page.
                        switch (dialog.PrinterSettings.PrintRange)
                        {
                            case PrintRange.SomePages:
                            {
                                m_from = dialog.PrinterSettings.FromPage;
                                m_to = dialog.PrinterSettings.ToPage;
                                break;
                            }
                            case PrintRange.CurrentPage:
                            {
                                m_from = m_to = pdfViewer1.Document.Navigator.CurrentIndex + 1;
                                break;
                            }
                            default:
                            {
                                m_from = 1; 
                                m_to = pdfViewer1.Document.Pages.Count;
                                break;
                            }
                        }

                        printDocument.DocumentName = Path.GetFileNameWithoutExtension(m_fileName);
                        // The handler is attached only after m_from and m_to are set, because
                        // Print raises PrintPage right away.
                        printDocument.PrintPage += PrintDocument_PrintPage;
                        printDocument.Print();
                    }
                }
            }
            else
            {
                // With no document or no pages, a popup is shown instead, but only if the registry
                // returns a status message service of the expected type.
                IStatusMessageService sms = ServiceExtensions.Services[ServiceType.StatusMessageService] as IStatusMessageService;
                if (sms != null)
                {
                    string message = "Nothing to print";
                    sms.PopupMessage(message, null, null, null);
                }
            }


        }

        /// <summary>
        /// Prints page m_from and then advances it. The job continues while m_from is still at most
        /// m_to. For a range of 2 to 3, the first call prints index 1 and sets m_from to 3, with
        /// more pages. The second prints index 2 and sets m_from to 4, which ends the job.
        /// </summary>
        private void PrintDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            RenderingSettings rs = new RenderingSettings();
            rs.PrinterMode = true;
            rs.RenderMode = RenderMode.Printing;
            rs.ScaleMode = ScaleMode.Normal;
            Page p = pdfViewer1.Document.Pages[m_from - 1]; // it is 0 - based
            m_from++;
            e.HasMorePages = m_from <= m_to;
            var printableArea = e.PageSettings.PrintableArea;

            // The page is fitted to the printable area while keeping its proportions. Take a page
            // 842 high and 595 wide (ratio about 1.415) and an area 800 wide and 1050 high (ratio
            // 1.3125). The page ratio is larger, so height becomes 1050 and width 1050 / 1.415,
            // about 742.
            double imageratio = (double)p.Height / (double)p.Width;
            float pageratio = printableArea.Height / printableArea.Width;
            double width;
            double height;
            if (imageratio < (double)pageratio)
            {
                width = printableArea.Width;
                height = width * imageratio;
            }
            else
            {
                height = printableArea.Height;
                width = height / (double)imageratio;
            }

            // The page is rendered at four times the target size so the printout is sharper. In
            // the example that is about 2968 by 4200 pixels. It is drawn centred, here offset (800
            // - 742) / 2, or about 29, horizontally.
            var image = p.Render((int)Math.Round(width * 4), (int)Math.Round(height * 4), rs, null);
            e.Graphics.DrawImage(image, (float)(printableArea.Width - width) / 2, (float)(printableArea.Height - height) / 2, (float)width, (float)height);
            image.Dispose();
        }
    }
}
