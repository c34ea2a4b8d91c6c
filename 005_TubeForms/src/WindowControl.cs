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
    }
}
