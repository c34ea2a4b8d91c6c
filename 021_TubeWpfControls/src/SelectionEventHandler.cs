/*
 * Callback that gets selection details as one SelectionEventArgs argument.
 */
namespace TubeWpfControls
{
    public delegate void SelectionEventHandler(SelectionEventArgs e);
}
