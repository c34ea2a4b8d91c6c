using System;
using System.ComponentModel;

namespace JalbeNix.PdfValidation.PdfHandling
{
    /// <summary>
    /// A part of a PDF that the user switches on or off in the document tree: a page, a layer or a
    /// separation.
    /// </summary>
    public interface IPdfElement : INotifyPropertyChanged
    {
        bool Enabled { get; set; }
        bool Available { get; }
    }

    /// <summary>
    /// A node of a document's layer tree: a layer, or a group of layers.
    /// </summary>
    public interface IPdfLayerComposit : INotifyPropertyChanged
    {
        bool Enabled { get; set; }

        /// <summary>
        /// Enabled, and every group above enabled too.
        /// </summary>
        bool Visible { get; }

        string Name { get; }
        IPdfLayerComposit Parent { get; }
        bool Available { get; }
        IPdfLayerComposit[] GetChildren();
        bool HasChildren();

        /// <summary>
        /// Raised with the new visibility when a layer is shown or hidden.
        /// </summary>
        event Action<bool> LayerStateChanged;
    }

    /// <summary>
    /// The colour separations of a document and which of them the user keeps.
    /// </summary>
    public interface IPdfSeparations
    {
        PdfSeparation[] GetDocumentSeparations();
        PdfSeparation[] GetPageSeparations(int page);
        PdfSeparation this[string name] { get; }
        string[] EnabledSeparationNames { get; }
        string[] DisabledSeparationNames { get; }
    }

    /// <summary>
    /// How the pages of a PDF are rendered and laid over the camera image: resolution, rotation,
    /// flip and stretch.
    /// </summary>
    public interface IPdfTransformationSettings : INotifyPropertyChanged
    {
        double DpiX { get; set; }
        double DpiY { get; set; }
        double ResolutionX { get; set; }
        double ResolutionY { get; set; }
        double ReferenceRotationPixels { get; set; }
        double VerticalStretch { get; set; }
        double HorizontalStretch { get; set; }
        int Rotation { get; set; }
        bool Flipped { get; set; }
    }

    /// <summary>
    /// What a stored selection does with the separations and layers it does not name.
    /// </summary>
    public enum StorageApplicationType
    {
        UnknownDisabled,
        UnknownEnabled,
        UnknownAsIs
    }

    /// <summary>
    /// How much of a page's cached images a change makes stale: nothing, everything (render
    /// again), the transform and crop, or only the crop.
    /// </summary>
    public enum PageRenderMode
    {
        None,
        All,
        Transform,
        Crop
    }
}
