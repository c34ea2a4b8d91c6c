/*
 * Checks that SaveBuffer writes a bitmap sized by the buffer's columns and rows in use, or by a
 * row range when one is given, into a temporary folder removed on dispose.
 */
using System.Drawing;
using System.IO;
using Native;
using TubeScan.Tests.Helpers;
using TubeSystem;
using Xunit;

namespace TubeScan.Tests.TubeSystem
{
    public class nqUtilitiesTests
    {
        /// <summary>
        /// A debug image holds the rows asked for, counted from the buffer's top line.
        /// </summary>
        [Fact]
        public void SaveBufferWritesTheRowsInUseOrThePartAskedFor()
        {
            using (var folder = new TempFolder())
            using (var buffer = new ExclusiveNativeBuffer(0, 8, 10, true) { ColumnsInUse = 8, RowsInUse = 10 })
            {
                nqUtilities.SaveBuffer(buffer, folder.Path, "All.bmp");
                // Arguments 2 and 4 select four rows starting at row 2, so the image is 8 wide and
                // 4 high, while the call without them writes all 10 rows in use.
                nqUtilities.SaveBuffer(buffer, folder.Path, "Part.bmp", 2, 4);

                using (var all = new Bitmap(Path.Combine(folder.Path, "All.bmp")))
                using (var part = new Bitmap(Path.Combine(folder.Path, "Part.bmp")))
                {
                    Assert.Equal(new Size(8, 10), all.Size);
                    Assert.Equal(new Size(8, 4), part.Size);
                }
            }
        }
    }
}
