using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Brilato.Core.ImageProcessing;
using Native;

namespace Brilato.Core.Inspection
{
    /// <summary>
    /// A secondary rectangle inspected more closely (text or texture): its place in the reference
    /// image and the grey values of the reference there, which it learns when it is made. A zone
    /// draws itself into an overlay of the reference's size when it is made with one.
    /// </summary>
    public abstract class EnhancedInspectionZoneBase
    {
        protected EnhancedInspectionZoneBase(ExclusiveNativeBuffer reference, Rectangle zoneRect)
        {
            if (reference == null)
            {
                throw new ArgumentNullException(nameof(reference));
            }
            ZoneRect = Rectangle.Intersect(zoneRect, new Rectangle(0, 0, reference.Width, reference.Height));
            Gray = ReadGray(reference, ZoneRect);
        }

        /// <summary>
        /// The zone in reference image pixels (cut to the image).
        /// </summary>
        protected Rectangle ZoneRect { get; }

        /// <summary>
        /// Grey values of the reference in the zone, row after row.
        /// </summary>
        protected byte[] Gray { get; }

        /// <summary>
        /// Draws the zone into an overlay of the reference's size.
        /// </summary>
        protected void Draw(WpfImage overlay)
        {
            if (overlay == null || ZoneRect.Width <= 0 || ZoneRect.Height <= 0)
            {
                return;
            }
            using (var target = new ImagePointer(overlay))
            {
                DrawInto(target);
            }
        }

        protected abstract void DrawInto(ImagePointer target);

        /// <summary>
        /// Sets the pixel at x, y of the zone (zone coordinates) to argb, when inside the target.
        /// </summary>
        protected unsafe void SetPixel(ImagePointer target, int x, int y, int argb)
        {
            int px = ZoneRect.X + x, py = ZoneRect.Y + y;
            if (px >= 0 && py >= 0 && px < target.Width && py < target.Height)
            {
                *(int*)target.GetLocationPointer(new Point(px, py)) = argb;
            }
        }

        /// <summary>
        /// Draws the outline of rect (zone coordinates) thickness pixels wide, inside it.
        /// </summary>
        protected void DrawFrame(ImagePointer target, Rectangle rect, int thickness, int argb)
        {
            for (int y = rect.Top; y < rect.Bottom; y++)
            {
                for (int x = rect.Left; x < rect.Right; x++)
                {
                    bool edge = x < rect.Left + thickness || x >= rect.Right - thickness || y < rect.Top + thickness || y >= rect.Bottom - thickness;
                    if (edge)
                    {
                        SetPixel(target, x, y, argb);
                    }
                }
            }
        }

        private static byte[] ReadGray(ExclusiveNativeBuffer reference, Rectangle rect)
        {
            var gray = new byte[Math.Max(0, rect.Width * rect.Height)];
            if (gray.Length == 0)
            {
                return gray;
            }
            var pixels = new int[gray.Length];
            GCHandle handle = GCHandle.Alloc(pixels, GCHandleType.Pinned);
            reference.Lock();
            try
            {
                reference.GetRectangle(rect, handle.AddrOfPinnedObject());
            }
            finally
            {
                reference.Unlock();
                handle.Free();
            }
            for (int i = 0; i < pixels.Length; i++)
            {
                gray[i] = ImageTask.Luminance(pixels[i]);
            }
            return gray;
        }
    }
}
