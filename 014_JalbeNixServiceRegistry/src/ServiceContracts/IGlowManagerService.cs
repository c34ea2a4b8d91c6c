using System.Windows;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    /// <summary>
    /// The live view, where found defects glow for their after-glow time: the part of the
    /// reference it shows when the operator zoomed (reference image pixels), and the size it is
    /// shown at.
    /// </summary>
    public interface IGlowManagerService
    {
        /// <summary>
        /// The zoomed part; null shows the whole reference.
        /// </summary>
        Rect? ManualZoom { get; set; }

        /// <summary>
        /// Size of the live view in screen pixels.
        /// </summary>
        Size ViewSize { get; }

        /// <summary>
        /// The zoom made to fit a view of viewSize: the aspect ratio of the view, no more than the
        /// largest zoom, inside the reference rectangle.
        /// </summary>
        Rect OptimizeZoom(Rect referenceRect, Size viewSize, Rect zoom);
    }
}
