using TubeContracts.Configuration;

namespace Brilato.Core
{
    /// <summary>
    /// The defect sizes of the primary zone of the high resolution inspection with the options
    /// that all its zones share (the blob filters take them from it).
    /// </summary>
    public interface nqHRDefectInspectionSetting : IHRDefectInspectionRecipe
    {
        /// <summary>
        /// A blob must reach the minimum width and the minimum height, not only one of them.
        /// </summary>
        bool CoupledFiltering { get; }
    }
}
