using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TubeContracts.Pattern;

namespace Brilato.Core.SystemSettings
{
    /// <summary>
    /// Base of the settings objects whose users follow their changes: a setter that changes a
    /// value raises PropertyChanged with the property's name, one that sets the same value again
    /// raises nothing.
    /// </summary>
    public abstract class ObservableSettings : NotifyPropertyChanged
    {
        /// <summary>
        /// Stores value in field and notifies; false when the field held that value already.
        /// </summary>
        protected bool SetValue<T>(ref T field, T value, [CallerMemberName] string propertyName = "")
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            NotifyPropertyChange(propertyName);
            return true;
        }
    }
}
