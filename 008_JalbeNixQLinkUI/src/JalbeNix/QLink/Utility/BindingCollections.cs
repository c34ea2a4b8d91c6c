using System.Collections.ObjectModel;
using System.ComponentModel;

namespace JalbeNix.QLink.Utility
    {
    /// <summary>Manage the collection of  ExectionCommand Objects</summary>
    /// <stereotype>Command Manager</stereotype>
    public class BindableSchedule : TicketCollection
        {
        protected override void OnPropertyChanged(PropertyChangedEventArgs args)
            {
            base.OnPropertyChanged(args);

            switch(args.PropertyName)
                {
                // "Item[]" is raised when the contents change, so the derived totals are
                // re-announced on every add, remove or replace.
                case "Item[]":
                    {
                    NotifyPropertyChange("TotalLength");
                    NotifyPropertyChange("TotalArea");
                    NotifyPropertyChange("Yield");
                    }
                    break;
                }
            }
        }

    /// <summary>
    /// Binding class representing the user deteted blocks
    /// </summary>
    public class BindableUnAuthInputAction : ObservableCollection<UnAuthInputAction>
        {
        /// <summary>
        /// UnAuthDeleteBlock collection contructor
        /// </summary>
        public BindableUnAuthInputAction()
            {
            // No functionality
            }
        }
    }
