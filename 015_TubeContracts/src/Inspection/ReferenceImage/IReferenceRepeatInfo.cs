using System.Drawing;

namespace TubeContracts.Inspection.ReferenceImage
{
    /// <summary>
    /// What the reference image holds: the columns and rows that carry image data, and the one
    /// repeat in it the zones are drawn on. Empty while the job has no reference image.
    /// </summary>
    public interface IReferenceRepeatInfo
    {
        bool IsEmpty { get; }

        /// <summary>
        /// Columns of the reference image that carry data (the used stripe width).
        /// </summary>
        int ColumnsInUse { get; }

        /// <summary>
        /// Rows of one repeat in the reference image.
        /// </summary>
        int RowsInUse { get; }

        /// <summary>
        /// The single repeat in the reference image, in its pixels; origin 0, 0.
        /// </summary>
        Rectangle CurrentSelection { get; }
    }
}
