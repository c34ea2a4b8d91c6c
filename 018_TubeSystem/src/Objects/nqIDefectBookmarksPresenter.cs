/*
 * Callback through which bookmark data and a direction flag reach a presenter.
 */
namespace TubeSystem.Objects
{
    public interface nqIDefectBookmarksPresenter
    {
        void NotifyUpdate(bool aReverseDirection, nqDefectBookmarksData defectBookmarksData);
    }
}
