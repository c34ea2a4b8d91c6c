/*
 * Is told of bookmark changes, with the data and its direction.
 */
namespace TubeContracts.Rollmap
{
    public interface IDefectBookmarksPresenter
    {
        void NotifyUpdate(bool aReverseDirection, IDefectBookmarksData defectBookmarksData);
    }
}
