/*
 * Draws bookmark positions as vertical lines, scaled between the smallest and largest of all
 * bookmarks: defects in red, references in blue, mirrored when the roll runs in reverse. New data
 * arrives through NotifyUpdate, which copies the positions and hands them to the UI thread before
 * a redraw.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TubeContracts.Rollmap;
using TubeSystem.Objects;

namespace TubeWpfControls
{
    /// <summary>
    /// A bar that marks the defect (red) and reference (blue) bookmarks of the roll over its
    /// width, from the first to the last bookmark position.
    /// </summary>
    public class nqWPFBookmarkedRectangle : Border, IDefectBookmarksPresenter
    {
        /// <summary>
        /// These start as empty arrays, never null, so OnRender can concatenate them before any
        /// update arrives.
        /// </summary>
        private double[] m_Defects = new double[0];
        private double[] m_References = new double[0];
        private bool m_ReverseDirection;
        private bool m_BookmarksVisibility = true;

        public bool BookmarksVisibility
        {
            get { return m_BookmarksVisibility; }
            set { m_BookmarksVisibility = value; InvalidateVisual(); }
        }

        /// <summary>
        /// Takes a copy of the bookmarks; it may be called from any thread.
        /// </summary>
        public void NotifyUpdate(bool aReverseDirection, IDefectBookmarksData aDefectBookmarksData)
        {
            var bookmarks = aDefectBookmarksData as nqDefectBookmarksData;
            // The copies are taken on the calling thread, and only the UI thread assigns and reads
            // the fields. Data of any other IDefectBookmarksData type clears the bar.
            double[] defects = bookmarks == null ? new double[0] : bookmarks.DefectBookmarks.ToArray();
            double[] references = bookmarks == null ? new double[0] : bookmarks.ReferenceBookmarks.ToArray();
            Dispatcher.BeginInvoke(new System.Action(() =>
            {
                m_Defects = defects;
                m_References = references;
                m_ReverseDirection = aReverseDirection;
                InvalidateVisual();
            }));
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            if (!m_BookmarksVisibility || ActualWidth <= 0)
            {
                return;
            }
            var all = m_Defects.Concat(m_References).ToArray();
            if (all.Length == 0)
            {
                return;
            }
            double min = all.Min(), max = all.Max();
            // With one bookmark, or with all positions equal, the range falls back to 1 and every
            // line sits at x = 0, or at the right edge when reversed.
            double range = max > min ? max - min : 1;
            Draw(dc, m_Defects, min, range, new Pen(Brushes.Red, 1));
            Draw(dc, m_References, min, range, new Pen(Brushes.Blue, 1));
        }

        private void Draw(DrawingContext dc, double[] positions, double min, double range, Pen pen)
        {
            foreach (double position in positions)
            {
                // For example, positions 100, 300 and 500 on a 200 px bar give min 100, range 400
                // and x = 0, 100 and 200.
                double x = (position - min) / range * ActualWidth;
                if (m_ReverseDirection)
                {
                    x = ActualWidth - x;
                }
                dc.DrawLine(pen, new Point(x, 0), new Point(x, ActualHeight));
            }
        }
    }
}
