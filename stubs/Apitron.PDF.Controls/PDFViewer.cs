// Stand-in for Apitron's WinForms PDFViewer: shows the current page of a Rasterizer Document
// (rendered by Ghostscript through the Rasterizer stand-in) fitted to the control's width, follows
// the document's navigator, and has a toolbar to page and to search the text.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Apitron.PDF.Rasterizer;
using Apitron.PDF.Rasterizer.Configuration;

namespace Apitron.PDF.Controls
{
    public class PDFViewer : UserControl
    {
        private const int PageMargin = 8;

        private readonly ToolStrip m_Toolbar;
        private readonly ToolStripButton m_Previous;
        private readonly ToolStripButton m_Next;
        private readonly ToolStripLabel m_PageLabel;
        private readonly ToolStripTextBox m_SearchText;
        private readonly Panel m_View;
        private readonly PictureBox m_Picture;

        private Document m_Document;
        private Color m_SearchHighlightColor = Color.FromArgb(128, Color.Yellow);
        private IList<RectangleF> m_Hits = new List<RectangleF>();
        private int m_HitsPage = -1;
        private string m_HitsText;
        private int m_RenderedIndex = -1;
        private int m_RenderedWidth;
        private string m_Error;

        public PDFViewer()
        {
            m_Previous = new ToolStripButton("<", null, (sender, e) => m_Document?.Navigator.MoveBackward()) { ToolTipText = "Previous page" };
            m_Next = new ToolStripButton(">", null, (sender, e) => m_Document?.Navigator.MoveForward()) { ToolTipText = "Next page" };
            m_PageLabel = new ToolStripLabel();
            m_SearchText = new ToolStripTextBox { ToolTipText = "Text to find" };
            m_SearchText.KeyDown += SearchText_KeyDown;
            var find = new ToolStripButton("Find", null, (sender, e) => FindNext()) { ToolTipText = "Find the text on this or a following page" };
            m_Toolbar = new ToolStrip(m_Previous, m_Next, m_PageLabel, new ToolStripSeparator(), m_SearchText, find) { Dock = DockStyle.Top };

            m_Picture = new PictureBox { SizeMode = PictureBoxSizeMode.Normal, BackColor = Color.White };
            m_Picture.Paint += Picture_Paint;
            m_View = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
            m_View.Controls.Add(m_Picture);
            m_View.Paint += View_Paint;
            m_View.Resize += (sender, e) => ShowPage(false);

            Controls.Add(m_View);
            Controls.Add(m_Toolbar);
            ShowPage(true);
        }

        /// <summary>
        /// The document shown, from its navigator's current page on; null shows none. The viewer
        /// does not dispose it.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Document Document
        {
            get { return m_Document; }
            set
            {
                if (m_Document != null)
                {
                    m_Document.Navigator.CurrentIndexChanged -= Navigator_CurrentIndexChanged;
                }
                m_Document = value;
                if (m_Document != null)
                {
                    m_Document.Navigator.CurrentIndexChanged += Navigator_CurrentIndexChanged;
                }
                m_Hits = new List<RectangleF>();
                m_HitsPage = -1;
                ShowPage(true);
            }
        }

        /// <summary>Whether the toolbar (paging and search) is shown above the page.</summary>
        [DefaultValue(true)]
        public bool ShowToolbar
        {
            get { return m_Toolbar.Visible; }
            set { m_Toolbar.Visible = value; }
        }

        /// <summary>The colour laid over the words a search finds (its alpha lets the word show through).</summary>
        public Color SearchHighlightColor
        {
            get { return m_SearchHighlightColor; }
            set
            {
                m_SearchHighlightColor = value;
                m_Picture.Invalidate();
            }
        }

        private void Navigator_CurrentIndexChanged(object sender, EventArgs e)
        {
            ShowPage(true);
        }

        private void SearchText_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                FindNext();
            }
        }

        /// <summary>
        /// Renders the current page to the width of the view (again only when the page or the width
        /// has changed, or when forced) and updates the toolbar.
        /// </summary>
        private void ShowPage(bool force)
        {
            int count = m_Document?.Pages.Count ?? 0;
            int index = m_Document?.Navigator.CurrentIndex ?? -1;
            m_PageLabel.Text = count > 0 ? (index + 1) + " / " + count : string.Empty;
            m_Previous.Enabled = count > 0 && index > 0;
            m_Next.Enabled = count > 0 && index < count - 1;
            int width = Math.Max(16, m_View.ClientSize.Width - 2 * PageMargin - SystemInformation.VerticalScrollBarWidth);
            if (!force && index == m_RenderedIndex && width == m_RenderedWidth)
            {
                return;
            }
            m_RenderedIndex = index;
            m_RenderedWidth = width;
            Image old = m_Picture.Image;
            m_Picture.Image = null;
            old?.Dispose();
            m_Error = null;
            if (count == 0)
            {
                m_Picture.Visible = false;
                m_View.Invalidate();
                return;
            }
            Page page = m_Document.Pages[index];
            int height = Math.Max(1, (int)Math.Round(width * page.Height / page.Width));
            try
            {
                m_Picture.Image = page.Render(width, height, new RenderingSettings(), null);
            }
            catch (Exception e)
            {
                m_Error = e.Message;
                m_Picture.Visible = false;
                m_View.Invalidate();
                return;
            }
            m_View.AutoScrollPosition = Point.Empty;
            m_Picture.Bounds = new Rectangle(PageMargin, PageMargin, width, height);
            m_Picture.Visible = true;
            m_View.AutoScrollMinSize = new Size(width + 2 * PageMargin, height + 2 * PageMargin);
            m_Picture.Invalidate();
        }

        /// <summary>Says why no page is shown (no document, or rendering failed).</summary>
        private void View_Paint(object sender, PaintEventArgs e)
        {
            if (m_Picture.Visible)
            {
                return;
            }
            string text = m_Error ?? (m_Document == null ? string.Empty : "The document has no pages.");
            TextRenderer.DrawText(e.Graphics, text, Font, m_View.ClientRectangle, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
        }

        /// <summary>Lays the search highlight over the words found on the page shown.</summary>
        private void Picture_Paint(object sender, PaintEventArgs e)
        {
            if (m_Document == null || m_HitsPage != m_Document.Navigator.CurrentIndex || m_Hits.Count == 0)
            {
                return;
            }
            using (var brush = new SolidBrush(m_SearchHighlightColor))
            {
                Size size = m_Picture.ClientSize;
                foreach (RectangleF hit in m_Hits)
                {
                    e.Graphics.FillRectangle(brush, hit.X * size.Width, hit.Y * size.Height, hit.Width * size.Width, hit.Height * size.Height);
                }
            }
        }

        /// <summary>
        /// Finds the search text on the page shown (when its finds are not shown yet) or on the
        /// pages after it, from the first page again after the last, and shows the first page
        /// that holds it with its finds highlighted.
        /// </summary>
        private void FindNext()
        {
            string text = m_SearchText.Text.Trim();
            if (m_Document == null || m_Document.Pages.Count == 0 || text.Length == 0)
            {
                return;
            }
            int count = m_Document.Pages.Count;
            int current = m_Document.Navigator.CurrentIndex;
            bool shownAlready = m_HitsPage == current && m_HitsText == text;
            foreach (int index in Enumerable.Range(shownAlready ? 1 : 0, count).Select(step => (current + step) % count))
            {
                IList<RectangleF> hits = m_Document.Pages[index].FindText(text);
                if (hits.Count > 0)
                {
                    m_Hits = hits;
                    m_HitsPage = index;
                    m_HitsText = text;
                    m_Document.Navigator.MoveTo(index);
                    m_Picture.Invalidate();
                    return;
                }
            }
            m_Hits = new List<RectangleF>();
            m_HitsPage = -1;
            m_Picture.Invalidate();
            MessageBox.Show(this, "\"" + text + "\" was not found.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Document = null;
                m_Picture.Image?.Dispose();
                m_Picture.Image = null;
            }
            base.Dispose(disposing);
        }
    }
}
