/*
 * Two read-only integers for AOI placement: start offset and expansion size.
 */
namespace JalbeNix.Vision.Contracts
{
    public interface IAoiSettings
    {
        int StartOffset { get; }
        int ExpansionSize { get; }
    }
}
