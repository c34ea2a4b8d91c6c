/*
 * Base class that raises PropertyChanged; the event starts with an empty delegate, so it can be
 * invoked with no null check.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TubeContracts.Pattern
{
    public abstract class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        protected void NotifyPropertyChange(PropertyChangedEventArgs e) => PropertyChanged(this, e);

        /// <summary>
        /// CallerMemberName fills in the calling property's name when none is passed.
        /// </summary>
        protected void NotifyPropertyChange([CallerMemberName] string propertyName = "") => PropertyChanged(this, new PropertyChangedEventArgs(propertyName));

        protected void OnPropertyChanged(string propertyName) => NotifyPropertyChange(propertyName);
    }
}
