/*
 * Mirroring switches for each axis, each with a setter and a getter.
 */
namespace JalbeNix.Vision.Contracts
{
    public interface IMirroringControl
    {
        void SetLeftRight(bool isMirrored);
        void SetUpDown(bool isMirrored);

        bool GetLeftRight();
        bool GetUpDown();
    }
}
