/*
 * An image backed by a GDI+ Bitmap. Lock gives raw pixel access, and each Lock is paired with an
 * UnLock on the data it returned.
 */
using System.Drawing;

namespace TubeContracts.Imaging
{
    public interface IImage
    {
        int Width { get; }
        int Height { get; }
        bool IsGray { get; }

        Bitmap Bitmap { get; }
        IImagePointerData Lock();
        void UnLock(IImagePointerData ip);
        IImage Clone();

        void Save(string fileName);
    }
}
