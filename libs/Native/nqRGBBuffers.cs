using System;
using Native;

// In Native rather than beside GD.Memory (Brilato.Core), so that TubeSystem's debug images
// (nqUtilities.SaveRGBBuffers) can take it; the namespace is the one its callers name.
namespace Brilato.Core
{
    /// <summary>
    /// One image as separate channel buffers: red, green, blue and gray (Green and mGray are
    /// the green and gray channels of the defect result's views). A channel buffer holds its
    /// value in the first byte of a pixel. The fine inspection keeps its colour min/max images
    /// (B, G, R in one pixel) in the Gray buffer of the min/max images.
    /// </summary>
    public class nqRGBBuffers : IDisposable
    {
        public nqRGBBuffers(int width, int height)
        {
            R = new ExclusiveNativeBuffer(0, width, height, false);
            G = new ExclusiveNativeBuffer(0, width, height, false);
            B = new ExclusiveNativeBuffer(0, width, height, false);
            Gray = new ExclusiveNativeBuffer(0, width, height, false);
            Green = new ExclusiveNativeBuffer(0, width, height, false);
            mGray = new ExclusiveNativeBuffer(0, width, height, false);
        }

        public ExclusiveNativeBuffer R { get; }
        public ExclusiveNativeBuffer G { get; }
        public ExclusiveNativeBuffer B { get; }
        public ExclusiveNativeBuffer Gray { get; }
        public ExclusiveNativeBuffer Green { get; }
        public ExclusiveNativeBuffer mGray { get; }

        public int RowsInUse => R.RowsInUse;
        public int ColumnsInUse => R.ColumnsInUse;

        public void Dispose()
        {
            foreach (ExclusiveNativeBuffer b in new[] { R, G, B, Gray, Green, mGray })
                b.Dispose();
        }
    }
}
