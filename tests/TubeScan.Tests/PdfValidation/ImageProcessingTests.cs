/*
 * Exercises the image type of Brilato.Core.ImageProcessing and its image tasks on images a few
 * pixels wide, built and read one pixel at a time through ImagePointer. Get and Set read or write
 * one byte when the image is grey and a 32-bit value otherwise, so expected values are ToArgb ints
 * or grey levels 0 to 255. Most tasks run through RunImageTask, whose ResultImage is disposed by
 * the test; flood fills give a grey mask with 255 where filled. The constructor and Dispose
 * uninitialize the global service registry because the last test registers a distortion service.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Brilato.Core.Converter;
using Brilato.Core.ImageProcessing;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Imaging;
using TubeScan.Tests.Helpers;
using Xunit;
using Image = Brilato.Core.ImageProcessing.Image;

namespace TubeScan.Tests.PdfValidation
{
    /// <summary>
    /// The image processing of the PDF validation (Brilato.Core.ImageProcessing): images and their
    /// pixels, and the image tasks the PDF mask is made with.
    /// </summary>
    public class ImageProcessingTests : IDisposable
    {
        /// <summary>
        /// Raw 32-bit ARGB values, compared with what Get reads from a colour image.
        /// </summary>
        private static readonly int White = Color.White.ToArgb();
        private static readonly int Black = Color.Black.ToArgb();
        private static readonly int Red = Color.Red.ToArgb();

        public ImageProcessingTests()
        {
            ServiceExtensions.Services.Uninitialize();
        }

        public void Dispose()
        {
            ServiceExtensions.Services.Uninitialize();
        }

        /// <summary>
        /// Set pixel by pixel, so every pixel holds exactly the value asked for.
        /// </summary>
        private static Image Colour(int width, int height, int argb)
        {
            var image = new Image(width, height);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    Set(image, x, y, argb);
            return image;
        }

        /// <summary>
        /// Each call opens and disposes its own ImagePointer, which the nesting test shows may
        /// happen while another pointer is open; BytesPerPixel 1 marks a grey image.
        /// </summary>
        private static unsafe int Get(IImage image, int x, int y)
        {
            using (var pointer = new ImagePointer(image))
            {
                byte* pixel = pointer.GetLocationPointer(new Point(x, y));
                return pointer.BytesPerPixel == 1 ? *pixel : *(int*)pixel;
            }
        }

        /// <summary>
        /// Grey images take the low byte of value, others the whole 32-bit value.
        /// </summary>
        private static unsafe void Set(IImage image, int x, int y, int value)
        {
            using (var pointer = new ImagePointer(image))
            {
                byte* pixel = pointer.GetLocationPointer(new Point(x, y));
                if (pointer.BytesPerPixel == 1)
                    *pixel = (byte)value;
                else
                    *(int*)pixel = value;
            }
        }

        /// <summary>
        /// Compares through Get, so for grey images value is a level like 255, for colour images a
        /// ToArgb value.
        /// </summary>
        private static int Count(Image image, int value)
        {
            int count = 0;
            for (int y = 0; y < image.Height; y++)
                for (int x = 0; x < image.Width; x++)
                    count += Get(image, x, y) == value ? 1 : 0;
            return count;
        }

        [Fact]
        public void AnImageWorksOnA32BitBitmapItselfAndOnACopyOfAnyOther()
        {
            using (var argb = new Bitmap(4, 3, PixelFormat.Format32bppArgb))
            using (var rgb24 = new Bitmap(4, 3, PixelFormat.Format24bppRgb))
            {
                // Clearing with 0xFF turns the wrapped 32-bit bitmap white, so the image writes
                // straight into the bitmap it was given.
                new Image(argb, "temp").Clear(0xFF);
                Assert.Equal(White, argb.GetPixel(2, 1).ToArgb());

                // A 24-bit bitmap is copied instead: the copy is a separate colour image, and
                // clearing it leaves the source at its initial black.
                var copy = new Image(rgb24, "temp");
                Assert.NotSame(rgb24, copy.Bitmap);
                Assert.False(copy.IsGray);
                copy.Clear(0xFF);
                Assert.Equal(Black, rgb24.GetPixel(2, 1).ToArgb());
                Assert.Equal(new Size(4, 3), copy.Size);
            }
        }

        [Fact]
        public void ANewImageIsWhiteOrTransparentAndGreyWithOneBytePerPixel()
        {
            // The last two constructor arguments choose the start colour: true, true gives white,
            // false, true transparent (0), false, false opaque black; the third argument true
            // makes a grey image. 20 is all 5 by 4 pixels.
            using (var white = new Image(5, 4, false, "overlay", true, true))
            using (var transparent = new Image(5, 4, false, "overlay", false, true))
            using (var opaque = new Image(5, 4, false, "overlay", false, false))
            using (var grey = new Image(5, 4, true, "mask", false, true))
            using (var pointer = new ImagePointer(grey))
            {
                Assert.Equal(20, Count(white, White));
                Assert.Equal(20, Count(transparent, 0));
                Assert.Equal(20, Count(opaque, Black));
                Assert.True(grey.IsGray);
                Assert.Equal(1, pointer.BytesPerPixel);
                // One byte per pixel, so the stride is at least the width of 5 and may be padded.
                Assert.True(pointer.ImageStride >= 5);
            }
        }

        [Fact]
        public void LocksNestAndTheBitmapIsFreeAfterTheLast()
        {
            using (var image = new Image(3, 3))
            {
                // Two pointers on one image at once: a write through the first is read back
                // through the second.
                using (var first = new ImagePointer(image))
                using (var second = new ImagePointer(image))
                {
                    unsafe
                    {
                        *(int*)first.GetLocationPointer(new Point(1, 2)) = Red;
                        Assert.Equal(Red, *(int*)second.GetLocationPointer(new Point(1, 2)));
                    }
                }
                // Bitmap.GetPixel fails on a locked bitmap, so reading it here shows the lock
                // ended with the last pointer.
                Assert.Equal(Red, image.Bitmap.GetPixel(1, 2).ToArgb());
            }
        }

        [Fact]
        public void CropAndCloneAreCopies()
        {
            using (var image = Colour(6, 4, White))
            {
                Set(image, 3, 2, Red);
                // The crop rectangle is clipped: 10 wide from column 2 of a 6-wide image leaves 4
                // columns, and red (3, 2) lands at (1, 1).
                using (var crop = image.Crop(new Rectangle(2, 1, 10, 2), "crop"))
                using (var clone = image.Clone())
                {
                    Assert.Equal(new Size(4, 2), crop.Size);
                    Assert.Equal(Red, Get(crop, 1, 1));
                    // Writing into the clone leaves the source white.
                    Set(clone, 0, 0, Red);
                    Assert.Equal(White, Get(image, 0, 0));
                }
            }
        }

        [Fact]
        public void SavesAsTheExtensionSays()
        {
            // A unique name in the temporary folder; the .png extension makes Save write PNG,
            // checked through RawFormat.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            try
            {
                using (var image = Colour(3, 2, Red))
                    image.Save(path);
                using (var loaded = new Bitmap(path))
                {
                    Assert.Equal(ImageFormat.Png.Guid, loaded.RawFormat.Guid);
                    Assert.Equal(Red, loaded.GetPixel(2, 1).ToArgb());
                }
            }
            finally
            {
                // Deleted even when an assertion fails.
                File.Delete(path);
            }
        }

        [Fact]
        public void GreyIsTheBrightnessAndTransparentCountsAsWhite()
        {
            using (var image = Colour(3, 1, Red))
            {
                // Pixel 1 becomes fully transparent.
                Set(image, 1, 0, 0);
                // The second argument false gives a one-byte grey image, true a colour image with
                // the grey level in all three channels.
                using (var grey = image.ToGray(ImageTask.ColorToGrayConversionMode.Original, false))
                using (var greyInColour = image.ToGray(ImageTask.ColorToGrayConversionMode.Original, true))
                {
                    Assert.True(grey.IsGray);
                    Assert.Equal(76, Get(grey, 0, 0));
                    // The transparent pixel turns white, 255.
                    Assert.Equal(255, Get(grey, 1, 0));
                    Assert.False(greyInColour.IsGray);
                    Assert.Equal(Color.FromArgb(76, 76, 76).ToArgb(), Get(greyInColour, 0, 0));
                }
            }
        }

        [Fact]
        public void BackgroundAndForegroundMakeAllInkOneLevel()
        {
            using (var image = Colour(3, 1, Color.FromArgb(230, 230, 230).ToArgb()))
            {
                Set(image, 1, 0, White);
                Set(image, 2, 0, 0);
                // Light grey 230 goes to the Background level 0, while white and fully transparent
                // pixels go to the Foreground level 255.
                var conversion = new ColorToGrayConversion { Background = 0, Foreground = 255 };
                using (var grey = image.ToGray(conversion))
                {
                    Assert.Equal(0, Get(grey, 0, 0));
                    Assert.Equal(255, Get(grey, 1, 0));
                    Assert.Equal(255, Get(grey, 2, 0));
                }
            }
        }

        [Fact]
        public void GreyToColourTakesTheColourOfTheNearestGreyValue()
        {
            using (var grey = new Image(3, 1, true, "grey", false, true))
            {
                Set(grey, 0, 0, 100);
                Set(grey, 1, 0, 200);
                Set(grey, 2, 0, 128);
                // Each grey value takes the colour at the index of its nearest entry in
                // GrayValuesToCheck: 100 is nearer 0 and turns red; 200 and 128 are nearer 255
                // (128 is 128 from 0 but 127 from 255) and turn transparent.
                var colorizer = new GrayToColor
                {
                    ColorsToSet = new List<Color> { Color.Red, Color.Transparent },
                    GrayValuesToCheck = new List<byte> { 0, 255 }
                };
                using (var colour = grey.RunImageTask(colorizer, "mask", 3, 1, false, false).ResultImage)
                {
                    Assert.Equal(Red, Get(colour, 0, 0));
                    Assert.Equal(Color.Transparent.ToArgb(), Get(colour, 1, 0));
                    Assert.Equal(Color.Transparent.ToArgb(), Get(colour, 2, 0));
                }
            }
        }

        [Fact]
        public void ColourDitherTakesTheNearestColourAndKeepsTransparency()
        {
            using (var image = Colour(3, 1, Color.FromArgb(200, 30, 30).ToArgb()))
            {
                Set(image, 1, 0, Color.FromArgb(250, 250, 240).ToArgb());
                Set(image, 2, 0, 0x00123456);
                // AddColors and AddColor together give the palette red, green, white; (200, 30,
                // 30) is nearest red and (250, 250, 240) nearest white.
                var dither = new ColorDither();
                dither.AddColors(new[] { Color.Red, Color.Green });
                dither.AddColor(Color.White);
                using (var result = image.RunImageTask(dither, "mask", 3, 1, false, false).ResultImage)
                {
                    Assert.Equal(Red, Get(result, 0, 0));
                    Assert.Equal(White, Get(result, 1, 0));
                    // A pixel with alpha 0 comes out as Color.Transparent whatever its RGB was.
                    Assert.Equal(Color.Transparent.ToArgb(), Get(result, 2, 0));
                }
            }
        }

        /// <summary>
        /// 9 by 5 white pixels, a black column at x 4 dividing them.
        /// </summary>
        private static Image Divided()
        {
            // The black column leaves columns 0–3 and 5–8, 20 pixels each.
            var image = Colour(9, 5, White);
            for (int y = 0; y < 5; y++)
                Set(image, 4, y, Black);
            return image;
        }

        [Fact]
        public void FloodFillStopsAtADifferentColour()
        {
            // Seeded at (1, 1) with threshold 0, the fill covers the 4 by 5 left part, 20 pixels,
            // and neither the black column nor the right part.
            using (var image = Divided())
            using (var filled = image.RunImageTask(new FloodFillOptimized(new Point(1, 1), 0), "mask", 9, 5, true, false).ResultImage)
            {
                Assert.Equal(20, Count(filled, 255));
                Assert.Equal(255, Get(filled, 3, 4));
                Assert.Equal(0, Get(filled, 4, 4));
                Assert.Equal(0, Get(filled, 5, 0));
            }
        }

        [Fact]
        public void FloodFillTakesInColoursWithinTheThreshold()
        {
            using (var image = Divided())
            {
                // Pixel (0, 0) is 5 below white in each channel: threshold 0 leaves it out, 5
                // takes it in.
                Set(image, 0, 0, Color.FromArgb(250, 250, 250).ToArgb());
                using (var exact = image.RunImageTask(new FloodFillOptimized(new Point(1, 1), 0), "mask", 9, 5, true, false).ResultImage)
                using (var near = image.RunImageTask(new FloodFillOptimized(new Point(1, 1), 5), "mask", 9, 5, true, false).ResultImage)
                {
                    Assert.Equal(0, Get(exact, 0, 0));
                    Assert.Equal(255, Get(near, 0, 0));
                }
            }
        }

        [Fact]
        public void TransparentPixelsAreOneBackgroundWhateverTheirColour()
        {
            using (var image = Colour(4, 1, 0x00000000))
            {
                // Pixels 0 to 2 all have alpha 0 but differ in RGB; pixel 3 is opaque white.
                Set(image, 1, 0, 0x00FFFFFF);
                Set(image, 3, 0, White);
                var fill = new FloodFillOptimized(new Point(0, 0), 0) { HandleTransparencyAsBackground = true };
                using (var filled = image.RunImageTask(fill, "mask", 4, 1, true, false).ResultImage)
                {
                    // Every transparent pixel joins the fill from (0, 0), while opaque white stops
                    // it although pixel 1 has the same RGB.
                    Assert.Equal(new[] { 255, 255, 255, 0 }, new[] { Get(filled, 0, 0), Get(filled, 1, 0), Get(filled, 2, 0), Get(filled, 3, 0) });
                }
            }
        }

        /// <summary>
        /// 20 by 20 white pixels with a black 6 by 6 square at 7..12.
        /// </summary>
        private static Image Square()
        {
            // The square covers 36 pixels.
            var image = Colour(20, 20, White);
            for (int y = 7; y < 13; y++)
                for (int x = 7; x < 13; x++)
                    Set(image, x, y, Black);
            return image;
        }

        /// <summary>
        /// Fills over the whole image and counts the 255 pixels of the resulting mask, which it
        /// disposes.
        /// </summary>
        private static int Filled(Image image, FloodFillWithHistory fill)
        {
            using (var filled = image.RunImageTask(fill, "mask", image.Width, image.Height, true, false).ResultImage)
                return Count(filled, 255);
        }

        [Fact]
        public void TheMagicWandGrowsAndShrinksTheRegion()
        {
            using (var image = Square())
            {
                // ExpansionSize 3 gives 8 by 8 = 64 and −3 gives 4 by 4 = 16, one pixel added or
                // taken off on each side of the 6 by 6 square.
                Assert.Equal(36, Filled(image, new FloodFillWithHistory { Seed = new Point(9, 9) }));
                Assert.Equal(64, Filled(image, new FloodFillWithHistory { Seed = new Point(9, 9), ExpansionSize = 3 }));
                Assert.Equal(16, Filled(image, new FloodFillWithHistory { Seed = new Point(9, 9), ExpansionSize = -3 }));
            }
        }

        [Fact]
        public void TheMagicWandFillsSmallHolesInItsScratchBuffer()
        {
            using (var image = Square())
            {
                // A white hole in the middle of the square.
                Set(image, 9, 9, White);
                // One byte per pixel of the 20 by 20 image, freed in finally.
                var buffer = Marshal.AllocHGlobal(20 * 20);
                try
                {
                    // Seeded next to the hole, the fill leaves it out (35); with FillingHoleSize 3
                    // and the buffer the hole is filled too, giving 36.
                    Assert.Equal(35, Filled(image, new FloodFillWithHistory { Seed = new Point(8, 8) }));
                    Assert.Equal(36, Filled(image, new FloodFillWithHistory { Seed = new Point(8, 8), FillingHoleSize = 3, PostProcessingBuffer = buffer }));
                }
                finally
                {
                    Marshal.FreeHGlobal(buffer);
                }
            }
        }

        [Fact]
        public void ColourFillMaskPaintsWhereTheMaskIsSet()
        {
            // The fill from (7, 2) marks the right part, columns 5 to 8, in the grey mask.
            using (var image = Divided())
            using (var filled = image.RunImageTask(new FloodFillOptimized(new Point(7, 2), 0), "mask", 9, 5, true, false).ResultImage)
            {
                // The mask stays locked while ColorFillMask reads it through Scan0 and Stride, and
                // is unlocked only after the task has run.
                var data = filled.Lock();
                var paint = new ColorFillMask { MaskImagePtr = data.Scan0, MaskStride = data.Stride, FillColor = Color.Red };
                // The paint task works on the image itself and returns it as its result.
                Assert.Same(image, image.RunImageTask(paint, "final", 9, 5, false, true).ResultImage);
                filled.Unlock(data);

                // Red lands on exactly the 20 masked pixels; the left part stays white.
                Assert.Equal(20, Count(image, Red));
                Assert.Equal(Red, Get(image, 5, 0));
                Assert.Equal(White, Get(image, 3, 0));
            }
        }

        [Fact]
        public void OverlayPixelsAndCopiesAreByteExact()
        {
            var pixel = ImageTask.CalculateOverlayPixel(Color.FromArgb(100, 100, 100), Color.White, 0.3, 0.7);
            // 146 matches 0.7 × 100 + 0.3 × 255 = 146.5 cut to 146, with alpha 255.
            Assert.Equal(Color.FromArgb(255, 146, 146, 146), pixel);

            var from = Marshal.AllocHGlobal(8);
            var to = Marshal.AllocHGlobal(8);
            try
            {
                Marshal.WriteInt64(from, 0x0102030405060708);
                Marshal.WriteInt64(to, 0);
                // Only 6 bytes are copied, so in the little-endian long the two top bytes of the
                // destination stay 0.
                ImageTask.CopyImageData(from, to, 6);
                Assert.Equal(0x0000030405060708, Marshal.ReadInt64(to));
                // memcpy returns the destination and copies all 8 bytes.
                Assert.Equal(to, WinApi.memcpy(to, from, 8));
                Assert.Equal(0x0102030405060708, Marshal.ReadInt64(to));
            }
            finally
            {
                Marshal.FreeHGlobal(from);
                Marshal.FreeHGlobal(to);
            }
        }

        [Fact]
        public void FilterSizesAndListEntriesConvertBothWays()
        {
            // Sizes 0 and 1 give entry 0, 3 and 4 give 1, 5 gives 2 and 9 gives 4; back, entries
            // 0, 1, 2 and 4 give 0, 3, 5 and 9, so sizes 3, 5 and 9 survive a round trip.
            Assert.Equal(new[] { 0, 0, 1, 1, 2, 4 }, new[] { 0, 1, 3, 4, 5, 9 }.Select(PixelToSelectedIndexConverter.Instance.Convert));
            Assert.Equal(new[] { 0, 3, 5, 9 }, new[] { 0, 1, 2, 4 }.Select(Converter<PixelToSelectedIndexConverter, int, int>.Instance.ConvertBack));
        }

        /// <summary>
        /// A distortion service that only gives its resolution.
        /// </summary>
        private class ResolutionOnly : KeyService, IDistortionService
        {
            /// <summary>
            /// Registers under HorizontalDistortionService with 0.125 mm per pixel; every image and
            /// position member throws, so the converter test fails if it uses one.
            /// </summary>
            public ResolutionOnly() : base(ServiceType.HorizontalDistortionService) { }
            public bool Initialized => true;
            public void Initialize() { }
            public double ResolutionInMillimeterPerPixel => 0.125;
            public bool Calibrated => true;
            public void Load() => throw new NotSupportedException();
            public double Dpi => 25.4 / ResolutionInMillimeterPerPixel;
            public Bitmap Distort(Bitmap bmp, bool rotated, bool pixelsAveraged = true) => throw new NotSupportedException();
            public Bitmap Undistort(Bitmap bmp, bool rotated, bool pixelsAveraged = true) => throw new NotSupportedException();
            public double GetAbsolutePositionInsideMM(int posPX, bool rotated) => throw new NotSupportedException();
            public double GetAbsolutePositionInsidePX(double posMM, bool rotated) => throw new NotSupportedException();
            public double GetAbsolutePositionOutsideMM(int posPX, bool rotated) => throw new NotSupportedException();
            public double GetAbsolutePositionOutsidePX(double posMM, bool rotated) => throw new NotSupportedException();
            public bool LeftToRight => true;
            public string NotCalibratedReasons => string.Empty;
            public Bitmap MultiplyMask(Bitmap mask, IWebLane[] webLanes) => throw new NotSupportedException();
        }

        [Fact]
        public void PixelsOfTheCorrectedImageInMillimetresByTheDistortionService()
        {
            // Created only to register itself; the converter takes the resolution from it: 3
            // pixels × 0.125 = 0.375 mm, and 1 mm / 0.125 = 8 pixels back.
            new ResolutionOnly();
            Assert.Equal(0.375, Converter<DistortionPixelToMillimeterConverter, int, double>.Instance.Convert(3));
            Assert.Equal(8, DistortionPixelToMillimeterConverter.Instance.ConvertBack(1.0));
        }
    }
}
