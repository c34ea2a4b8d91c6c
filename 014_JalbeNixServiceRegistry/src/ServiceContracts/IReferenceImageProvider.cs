using System;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    /// <summary>
    /// Whether the job has a reference image, and the way to drop it when what it was taken
    /// under (e.g. the lighting) has changed.
    /// </summary>
    public interface IReferenceImageProvider
    {
        bool ReferenceImagePresent { get; }

        /// <summary>
        /// Raised when a reference image is taken or dropped.
        /// </summary>
        event Action ReferenceImagePresentChanged;

        /// <summary>
        /// Asks the program to drop the reference image; a new one is taken from the next
        /// repeats.
        /// </summary>
        void DiscardReferenceImage();

        /// <summary>
        /// Asks the program to show the reference image again, e.g. after its settings changed.
        /// </summary>
        void RefreshReferenceImage();
    }
}
