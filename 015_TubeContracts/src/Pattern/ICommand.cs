/*
 * A command type of its own, not System.Windows.Input.ICommand, with Execute and a
 * PreliminaryExecute step.
 */
namespace TubeContracts.Pattern
{
    public interface ICommand
    {
        void Execute(object parameter);
        void PreliminaryExecute(object parameter);
    }
}
