using System;
using System.Windows.Forms;
using System.Drawing;

namespace TubeForms
{
    static class WindowControl
    {
        public static void SetWindowLocationFromCursorPosition(Form form, Point cursorPosition, int windowToCursorDistance)
        {
            Rectangle screen = Screen.FromControl(form).Bounds;

            int screenCenterWidth = screen.Width/2;
            int xWindowPos;
            // Right-half cursor puts the window to its left, keeping it on screen.
            if (cursorPosition.X > screenCenterWidth)
                xWindowPos = cursorPosition.X - windowToCursorDistance - form.Width;
            else
                xWindowPos = cursorPosition.X + windowToCursorDistance;

            // Centred on cursor, 10 px from edges; top wins if the form is too tall.
            int yWindowPos = Math.Max(10, Math.Min(screen.Height - form.Height - 10, cursorPosition.Y - (form.Height / 2)));

            form.Location = new Point(xWindowPos, yWindowPos);
        }

        /// <summary>
        /// Places the form on the given side of the cursor, centred on it along that side and kept
        /// 10 px inside the screen: Bottom puts its top edge 10 px below the cursor.
        /// </summary>
        public static void SetWindowLocationFromCursorPosition(Form form, Point cursorPosition, WindowDimension side)
        {
            const int distance = 10;
            Rectangle screen = Screen.FromPoint(cursorPosition).Bounds;
            int x = cursorPosition.X - form.Width / 2;
            int y = cursorPosition.Y - form.Height / 2;
            switch (side)
            {
                case WindowDimension.Top:
                    y = cursorPosition.Y - distance - form.Height;
                    break;
                case WindowDimension.Bottom:
                    y = cursorPosition.Y + distance;
                    break;
                case WindowDimension.Left:
                    x = cursorPosition.X - distance - form.Width;
                    break;
                case WindowDimension.Right:
                    x = cursorPosition.X + distance;
                    break;
            }
            x = Math.Max(screen.Left + distance, Math.Min(screen.Right - form.Width - distance, x));
            y = Math.Max(screen.Top + distance, Math.Min(screen.Bottom - form.Height - distance, y));
            form.Location = new Point(x, y);
        }
    }

    /// <summary>
    /// The side of the cursor a window is placed on.
    /// </summary>
    enum WindowDimension
    {
        Top,
        Bottom,
        Left,
        Right
    }
}
