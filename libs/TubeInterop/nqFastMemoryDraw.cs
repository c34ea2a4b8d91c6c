using System;

namespace TubeInterop
{
    /// <summary>
    /// Draws straight into 32-bit-per-pixel image memory (one BGRA int per pixel, rows of width
    /// pixels without padding), e.g. to stamp line numbers into recorded camera stripes.
    /// </summary>
    public static class nqFastMemoryDraw
    {
        /// <summary>
        /// Length of one segment and its thickness in pixels; a digit cell is 12 by 22 pixels.
        /// </summary>
        private const int SegmentLength = 8;
        private const int SegmentThickness = 2;

        private const int DigitWidth = SegmentLength + 2 * SegmentThickness;
        private const int DigitHeight = 2 * SegmentLength + 3 * SegmentThickness;

        private const int Background = unchecked((int) 0xFF000000);

        /// <summary>
        /// Segments a to g as bits 0 to 6, for the digits 0 to 9.
        /// </summary>
        private static readonly byte[] DigitSegments = { 0x3F, 0x06, 0x5B, 0x4F, 0x66, 0x6D, 0x7D, 0x07, 0x7F, 0x6F };

        private const byte MinusSegments = 0x40;

        /// <summary>
        /// Draws value as digits seven-segment digits, right-aligned and padded with zeros, on a
        /// black cell each, starting at pixel x, y of an image width pixels wide; space pixels lie
        /// between the cells. A negative value gets a minus sign in the first cell; a value with
        /// more digits than cells shows its lowest digits. Style 0 draws green, 1 yellow, 2 red,
        /// any other white. Pixels left or right of the image are skipped; the caller must leave
        /// 22 rows (the cell height) below y.
        /// </summary>
        public static unsafe void DrawSegmentCode(IntPtr image, int width, int x, int y, long value, int digits, int space, int style)
        {
            if ((image == IntPtr.Zero) || (width <= 0) || (digits <= 0))
            {
                return;
            }

            var color = StyleColor(style);
            var negative = value < 0;
            // The magnitude as unsigned, so long.MinValue keeps its digits.
            var rest = negative ? (ulong) (-(value + 1)) + 1 : (ulong) value;
            var cellStep = DigitWidth + Math.Max(0, space);
            var pixels = (int*) image.ToPointer();

            for (var cell = digits - 1; cell >= 0; cell--)
            {
                byte segments;
                if (negative && (cell == 0) && (digits > 1))
                {
                    segments = MinusSegments;
                }
                else
                {
                    segments = DigitSegments[(int) (rest % 10)];
                    rest /= 10;
                }

                DrawDigitCell(pixels, width, x + cell * cellStep, y, segments, color);
            }
        }

        private static int StyleColor(int style)
        {
            switch (style)
            {
                case 0:
                    return unchecked((int) 0xFF00FF00);
                case 1:
                    return unchecked((int) 0xFFFFFF00);
                case 2:
                    return unchecked((int) 0xFFFF0000);
                default:
                    return unchecked((int) 0xFFFFFFFF);
            }
        }

        private static unsafe void DrawDigitCell(int* pixels, int width, int left, int top, byte segments, int color)
        {
            FillRect(pixels, width, left, top, DigitWidth, DigitHeight, Background);

            const int L = SegmentLength;
            const int T = SegmentThickness;
            if ((segments & 0x01) != 0) FillRect(pixels, width, left + T, top, L, T, color);                 // a
            if ((segments & 0x02) != 0) FillRect(pixels, width, left + T + L, top + T, T, L, color);         // b
            if ((segments & 0x04) != 0) FillRect(pixels, width, left + T + L, top + 2 * T + L, T, L, color); // c
            if ((segments & 0x08) != 0) FillRect(pixels, width, left + T, top + 2 * T + 2 * L, L, T, color); // d
            if ((segments & 0x10) != 0) FillRect(pixels, width, left, top + 2 * T + L, T, L, color);         // e
            if ((segments & 0x20) != 0) FillRect(pixels, width, left, top + T, T, L, color);                 // f
            if ((segments & 0x40) != 0) FillRect(pixels, width, left + T, top + T + L, L, T, color);         // g
        }

        private static unsafe void FillRect(int* pixels, int width, int left, int top, int w, int h, int color)
        {
            var x0 = Math.Max(0, left);
            var x1 = Math.Min(width, left + w);
            var y0 = Math.Max(0, top);
            var y1 = top + h;
            for (var row = y0; row < y1; row++)
            {
                var line = pixels + (long) row * width;
                for (var col = x0; col < x1; col++)
                {
                    line[col] = color;
                }
            }
        }

        /// <summary>
        /// LEDs of the simulated cylinder code: square spots of LedSize pixels, one per code bit,
        /// drawn over the whole height of a stripe.
        /// </summary>
        public const int LedSize = 6;

        public const int LedCodeBits = 8;

        private const int LedOn = unchecked((int) 0xFFFFFFFF);
        private const int LedOff = unchecked((int) 0xFF000000);

        /// <summary>
        /// Draws code as LedCodeBits LEDs into a stripe width by height pixels: bit i (lowest
        /// first) at column x + i * distance (distance may be negative, drawing leftwards), white
        /// when set, black when not. LEDs left or right of the image are skipped.
        /// </summary>
        public static void DrawLEDCode(IntPtr image, int width, int height, int x, int distance, int code)
        {
            for (var bit = 0; bit < LedCodeBits; bit++)
            {
                DrawLed(image, width, height, x + bit * distance, ((code >> bit) & 1) != 0);
            }
        }

        /// <summary>
        /// Draws the four LEDs used to locate the LEDs in calibration: LED i at column
        /// x + i * distance, white when its flag is set, black when not.
        /// </summary>
        public static void Draw4LEDOnOff(IntPtr image, int width, int height, int x, int distance, bool led1, bool led2, bool led3, bool led4)
        {
            var leds = new[] { led1, led2, led3, led4 };
            for (var i = 0; i < leds.Length; i++)
            {
                DrawLed(image, width, height, x + i * distance, leds[i]);
            }
        }

        private static unsafe void DrawLed(IntPtr image, int width, int height, int x, bool on)
        {
            if (image == IntPtr.Zero)
            {
                return;
            }

            var pixels = (int*) image.ToPointer();
            for (var row = 0; row < height; row++)
            {
                for (var column = Math.Max(0, x); column < Math.Min(width, x + LedSize); column++)
                {
                    pixels[(long) row * width + column] = on ? LedOn : LedOff;
                }
            }
        }
    }
}
