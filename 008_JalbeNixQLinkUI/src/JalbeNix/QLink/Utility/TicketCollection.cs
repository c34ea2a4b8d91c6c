using System.Collections.ObjectModel;
using TubeSystem.Objects.Orders;

namespace JalbeNix.QLink.Utility
{
    /// <summary>
    /// Roll tickets bound to a list; derived collections announce the values they derive from
    /// the tickets with NotifyPropertyChange.
    /// </summary>
    public class TicketCollection : ObservableCollection<RollTicket>
    {
        /// <summary>
        /// Tells the bindings that the named property of the collection changed.
        /// </summary>
        protected void NotifyPropertyChange(string propertyName)
        {
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
