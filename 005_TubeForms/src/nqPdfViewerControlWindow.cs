/*
 * Runs a small control panel for a separate PDF viewer window. On load it creates the viewer,
 * opens the file, sets the page counter to 1 and shows the viewer. The previous and next buttons
 * move the viewer and this form's own page counter together. The counter's setter keeps the "m /
 * n" label and the enabled state of both buttons in step. Closing this panel also closes the
 * viewer.
 */
using System;
using System.Windows.Forms;
using JalbeNix.ServiceRegistry;
using AuxiliaryFunctions;
using Brilato.Core;


namespace TubeForms
{
    public partial class nqPdfViewerControlWindow : Form
    {
        /// <summary>
        /// Setting the page also redraws the label and the buttons. For example, with 3 pages and
        /// page 3 the label reads "3 / 3", Previous is enabled and Next is disabled.
        /// </summary>
        private int CurrentPageNumber
        {
            get { return currentPageNumber; }
            set
            {
                currentPageNumber = value;
                label_PageMOfN.Text = CurrentPageNumber.ToString() + " / " + pdfViewerWindow.NumberOfPages.ToString();
                button_PreviousPage.Enabled = currentPageNumber > 1;
                button_NextPage.Enabled = currentPageNumber < pdfViewerWindow.NumberOfPages;
            }
        }

        private string pdfFileName;
        private nqPdfViewerWindow pdfViewerWindow;

        private int currentPageNumber;

        public nqPdfViewerControlWindow(string pdfFileName)
        {
            InitializeComponent();
            this.pdfFileName = pdfFileName;
        }

        /// <summary>
        /// OpenFile has to run before the page is set, because the setter reads NumberOfPages.
        /// Without a document that value is 0, which would leave Next disabled.
        /// </summary>
        private void nqPdfViewerControlWindow_Load(object sender, EventArgs e)
        {
            pdfViewerWindow = new nqPdfViewerWindow();
            pdfViewerWindow.OpenFile(pdfFileName);
            CurrentPageNumber = 1;
            pdfViewerWindow.Show();
        }

        private void button_PreviousPage_Click(object sender, EventArgs e)
        {
            pdfViewerWindow.ShowPreviousPage();
            CurrentPageNumber -= 1;
        }

        private void button_NextPage_Click(object sender, EventArgs e)
        {
            pdfViewerWindow.ShowNextPage();
            CurrentPageNumber += 1;
        }

        private void button_Print_Click(object sender, EventArgs e)
        {            
            pdfViewerWindow.PrintPdf();
        }

        private void button_Close_Click(object sender, EventArgs e)
        {
            // Closing the viewer first lets its FormClosing handler release the document and its
            // file handle before this panel goes away.
            pdfViewerWindow.Close();
            this.Close();
        }        
    }
}
