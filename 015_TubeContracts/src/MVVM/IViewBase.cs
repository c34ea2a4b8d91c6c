/*
 * A view whose only member is its Title.
 */
namespace TubeContracts.MVVM
{
    public interface IViewBase
    {
        string Title { get; }
    }
}
