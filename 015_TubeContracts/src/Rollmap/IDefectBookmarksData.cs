/*
 * Collects bookmarks at roll positions for defects, inspection off and on, and references.
 * NewBookmarksRange and Clear manage the collection, and ReverseDirection holds its direction.
 */
namespace TubeContracts.Rollmap
{
    public interface IDefectBookmarksData
    {
        bool ReverseDirection { get; set; }

        void AddNewDefectBookmark(double defectBookmarkPosition);
        void AddNewInspectionOffBookmark(double offBookmarkPosition);
        void AddNewInspectionOnBookmark(double onBookmarkPosition);
        void AddNewReferenceBookmark(double referenceBookmarkPosition);
        void Clear();
        void NewBookmarksRange();
    }
}
