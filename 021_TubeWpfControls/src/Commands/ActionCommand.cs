using System;
using System.Windows.Input;

namespace TubeWpfControls.Commands
{
    /// <summary>
    /// A command that runs an action; without a predicate it can always execute. WPF asks again
    /// whether it can execute whenever the input changes.
    /// </summary>
    public class ActionCommand : ICommand
    {
        private readonly Action<object> m_Execute;
        private readonly Func<object, bool> m_CanExecute;

        public ActionCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            m_Execute = execute;
            m_CanExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return m_CanExecute == null || m_CanExecute(parameter);
        }

        public virtual void Execute(object parameter)
        {
            m_Execute?.Invoke(parameter);
        }
    }

    /// <summary>
    /// An action command of the window or view model that owns it.
    /// </summary>
    public class RelayCommand : ActionCommand
    {
        public RelayCommand(object owner, Action<object> execute, Func<object, bool> canExecute)
            : base(execute, canExecute)
        {
            Owner = owner;
        }

        public object Owner { get; }
    }

    /// <summary>
    /// A command whose parameter is of type T; a parameter of another type cannot execute.
    /// </summary>
    public class RelayCommand<T> : ActionCommand
    {
        public RelayCommand(Action<T> execute, Func<T, bool> canExecute = null)
            : base(p => execute((T)p), p => (p == null || p is T) && (canExecute == null || canExecute((T)p)))
        {
        }
    }
}
