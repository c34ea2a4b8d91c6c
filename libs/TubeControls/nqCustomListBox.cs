using System;
using System.Drawing;
using System.Windows.Forms;

namespace TubeControls
{
    /// <summary>
    /// List box for touch screens: rows of ItemHeight (drawn by the box, so the height holds for
    /// any font), a drag with the finger scrolls the list, a tap selects the row under it.
    /// </summary>
    public class nqCustomListBox : ListBox
    {
        private const int WM_MOUSEMOVE = 0x0200;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_LBUTTONUP = 0x0202;

        private Point m_PressPoint;
        private int m_PressTopIndex;
        private bool m_Pressed;
        private bool m_Dragging;

        public nqCustomListBox()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            base.ItemHeight = Math.Max(base.ItemHeight, Font.Height);
        }

        /// <summary>
        /// Height of a row; never less than the font's height.
        /// </summary>
        public override int ItemHeight
        {
            get { return base.ItemHeight; }
            set { base.ItemHeight = Math.Max(value, Font.Height); }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            if (base.ItemHeight < Font.Height)
                base.ItemHeight = Font.Height;
        }

        /// <summary>
        /// Press, drag and release go through here instead of the list's own mouse handling, so a
        /// drag scrolls without changing the selection.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_LBUTTONDOWN:
                    Press(PointFrom(m.LParam));
                    return;
                case WM_MOUSEMOVE:
                    if (m_Pressed)
                    {
                        Drag(PointFrom(m.LParam));
                        return;
                    }
                    break;
                case WM_LBUTTONUP:
                    if (m_Pressed)
                    {
                        Release(PointFrom(m.LParam));
                        return;
                    }
                    break;
            }
            base.WndProc(ref m);
        }

        private void Press(Point point)
        {
            Focus();
            Capture = true;
            m_Pressed = true;
            m_Dragging = false;
            m_PressPoint = point;
            m_PressTopIndex = TopIndex;
        }

        /// <summary>
        /// Once the finger has moved a little, the list follows it row by row.
        /// </summary>
        private void Drag(Point point)
        {
            int moved = point.Y - m_PressPoint.Y;
            if (!m_Dragging && Math.Abs(moved) < SystemInformation.DragSize.Height)
                return;
            m_Dragging = true;
            int top = m_PressTopIndex - moved / Math.Max(1, ItemHeight);
            TopIndex = Math.Max(0, Math.Min(Items.Count - 1, top));
        }

        /// <summary>
        /// A release without a drag selects the row under the finger.
        /// </summary>
        private void Release(Point point)
        {
            Capture = false;
            m_Pressed = false;
            if (m_Dragging)
                return;
            int index = IndexFromPoint(point);
            if (index == ListBox.NoMatches)
                return;
            if (SelectionMode == SelectionMode.One)
                SelectedIndex = index;
            else if (SelectionMode != SelectionMode.None)
                SetSelected(index, !GetSelected(index));
            OnClick(EventArgs.Empty);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0 && e.Index < Items.Count)
            {
                Color color = (e.State & DrawItemState.Selected) != 0 ? SystemColors.HighlightText : ForeColor;
                TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), e.Font, e.Bounds, color,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }

        private static Point PointFrom(IntPtr lParam)
        {
            int value = unchecked((int)lParam.ToInt64());
            return new Point((short)(value & 0xFFFF), (short)((value >> 16) & 0xFFFF));
        }
    }
}
