using System.Drawing;
using Native;
using Xunit;

namespace TubeScan.Tests.Core
{
    public class ReferenceFromFileTests
    {
        /// <summary>
        /// A reference file holds extra lines above the repeat: read from a negative first row,
        /// they land before the buffer's top line, and rows past the buffer's end are left out.
        /// </summary>
        [Fact]
        public void TheRepeatStartsAfterTheExtraLinesAndRowsPastTheEndAreLeftOut()
        {
            using (var file = new Bitmap(3, 8))
            using (var buffer = new ExclusiveNativeBuffer(2, 3, 6, false))
            {
                for (int row = 0; row < file.Height; row++)
                    for (int column = 0; column < file.Width; column++)
                        file.SetPixel(column, row, Color.FromArgb(255, row * 10, 0, 0));

                buffer.FromBitmap(file, -2);
                buffer.RowsInUse = 4;

                using (var repeat = buffer.ToBitmap())
                {
                    Assert.Equal(new Size(3, 4), repeat.Size);
                    Assert.Equal(20, repeat.GetPixel(0, 0).R);
                    Assert.Equal(50, repeat.GetPixel(2, 3).R);
                }
            }
        }
    }
}
