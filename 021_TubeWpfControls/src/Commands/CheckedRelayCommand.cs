using System;
using System.ComponentModel;

namespace TubeWpfControls.Commands
{
    /// <summary>
    /// A command of a toggle button: executing it flips IsChecked, which the owner keeps (setter
    /// and getter), and then runs the action.
    /// </summary>
    public class CheckedRelayCommand : RelayCommand, INotifyPropertyChanged
    {
        private readonly Action<bool> m_Setter;
        private readonly Func<object, bool> m_Getter;

        public CheckedRelayCommand(object owner, Action<object> execute, Func<object, bool> canExecute, Action<bool> setter, Func<object, bool> getter)
            : base(owner, execute, canExecute)
        {
            m_Setter = setter;
            m_Getter = getter;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsChecked
        {
            get { return m_Getter(null); }
            set
            {
                m_Setter(value);
                OnCheckedChanged();
            }
        }

        public override void Execute(object parameter)
        {
            IsChecked = !IsChecked;
            base.Execute(parameter);
        }

        protected virtual void OnCheckedChanged()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsChecked)));
        }

        protected void RaisePropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>
    /// A checked command whose button shows one of three texts: the second while the state
    /// predicate holds, else the third while the command can execute, else the first.
    /// </summary>
    public class CheckedTextRelayCommand : CheckedRelayCommand
    {
        private readonly Func<object, bool> m_CanExecute;
        private readonly Func<object, bool> m_SecondState;
        private readonly string[] m_Texts;

        public CheckedTextRelayCommand(object owner, Action<object> execute, Func<object, bool> canExecute, Func<object, bool> secondState,
            string firstText, string secondText, string thirdText, Action<bool> setter, Func<object, bool> getter)
            : base(owner, execute, canExecute, setter, getter)
        {
            m_CanExecute = canExecute;
            m_SecondState = secondState;
            m_Texts = new[] { firstText, secondText, thirdText };
        }

        public string Text
        {
            get
            {
                if (m_SecondState(null))
                    return m_Texts[1];
                return m_CanExecute(null) ? m_Texts[2] : m_Texts[0];
            }
        }

        protected override void OnCheckedChanged()
        {
            base.OnCheckedChanged();
            RaisePropertyChanged(nameof(Text));
        }
    }
}
