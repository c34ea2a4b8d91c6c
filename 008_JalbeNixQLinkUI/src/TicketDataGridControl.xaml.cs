/*
 * A user control that wraps the QueueRolls data grid, lists roll tickets, and optionally filters
 * them and groups them by OrderID. Setting ItemsSource passes the collection to the grid.
 * Filtering and grouping act on that collection's default view, which WPF shares with every other
 * control that shows the same collection through its default view. One static RollListFilter is
 * shared by all instances: each loaded instance listens for its changes, and the static predicate
 * checks items against it. Selection changes are copied into the SelectedItem dependency property
 * and raised again through SelectionChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using TubeSystem;
using TubeSystem.Objects.Orders;
using TubeSystem.Workflow.DirectoryQueues;
using WatchingDirectoryQueue = TubeSystem.Workflow.DirectoryQueues.QLinkWatchingDirectoryQueue;
using TubeWpfControls.Commands;
using AuxiliaryFunctions;

namespace JalbeNix.QLink.UI
{
    /// <summary>
    /// Interaction logic for TicketDataGridControl.xaml
    /// </summary>
    public partial class TicketDataGridControl : UserControl
    {
        #region Depenmdency Properties
        /// <summary>
        /// Identifies the <see cref="ShowFilter"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowFilterProperty =
            DependencyProperty.Register("ShowFilter", typeof(bool), typeof(TicketDataGridControl), new PropertyMetadata(false));


        /// <summary>
        /// Identifies the <see cref="GroupingEnabled"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty GroupingEnabledProperty =
            DependencyProperty.Register("GroupingEnabled", typeof(bool), typeof(TicketDataGridControl),
            new PropertyMetadata(false, GroupingEnabledChangedCallback));

        /// <summary>
        /// Identifies the <see cref="FilterEnabled"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty FilterEnabledProperty =
            DependencyProperty.Register("FilterEnabled", typeof(bool), typeof(TicketDataGridControl),
            new PropertyMetadata(false, FilterEnabledChangedCallback));

        /// <summary>
        /// Identifies the <see cref="ItemsSource"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(TicketDataGridControl),
            new PropertyMetadata(null, ItemsSourceChangedCallback));

        /// <summary>
        /// Identifies the <see cref="SelectedItem"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(TicketDataGridControl),
            new PropertyMetadata());
        #endregion

        #region Commands
        /// <summary>
        /// Command: Resets the current filter.
        /// </summary>
        public ActionCommand CommandResetFilter { get; private set; }
        #endregion

        /// <summary>
        /// Gets a reference to the global <see cref="RollListFilter"/> object.
        /// </summary>
        public RollListFilter CurrentFilter
        {
            get { return m_CurrentFilter; }
            set
            {
                if (m_CurrentFilter != value)
                {
                    // Unsubscribe from the old filter before replacing the static field, so that a
                    // filter no longer in use stops refreshing this control.
                    m_CurrentFilter.PropertyChanged -= CurrentFilterChanged;
                    m_CurrentFilter = value;
                    // An instance that is not loaded subscribes later in its Loaded handler, so
                    // subscribing here as well would attach the handler twice.
                    if (IsLoaded)
                    {
                        m_CurrentFilter.PropertyChanged += CurrentFilterChanged;
                    }
                    // Only this instance's filter panel is rebound here; the static field itself
                    // changes for every instance.
                    Filter.DataContext = m_CurrentFilter;
                    OnPropertyChanged();

                    // re-evaluate filter
                    CollectionViewSource.GetDefaultView(QueueRolls.ItemsSource).Refresh();
                }
            }
        }

        // this filter object is shared among all instances of this control
        private static RollListFilter m_CurrentFilter = new RollListFilter();

        /// <summary>
        /// Gets or sets wether to show the <see cref="RollListFilter"/> UI part.
        /// </summary>
        public bool ShowFilter
        {
            get { return (bool)GetValue(ShowFilterProperty); }
            set { SetValue(ShowFilterProperty, value); }
        }

        /// <summary>
        /// Gets or sets wether the <see cref="Roll"/>s grouped by their <see cref="Roll.OrderID"/>.
        /// </summary>
        public bool GroupingEnabled
        {
            get { return (bool)GetValue(GroupingEnabledProperty); }
            set { SetValue(GroupingEnabledProperty, value); }
        }

        /// <summary>
        /// Gets or sets wether the <see cref="RollListFilter"/> should be applied to the shown items.
        /// </summary>
        public bool FilterEnabled
        {
            get { return (bool)GetValue(FilterEnabledProperty); }
            set { SetValue(FilterEnabledProperty, value); }
        }

        /// <summary>
        /// Gets or sets the rolls the grid shows.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// Gets or sets the selected item of the grid.
        /// </summary>
        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        /// <summary>
        /// Event that fires when the selection in the grid changes.
        /// </summary>
        public event SelectionChangedEventHandler SelectionChanged;

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (d, e) => { };

        public TicketDataGridControl()
        {
            // Reset acts on the shared filter, so it clears the filter for every instance, not
            // only this one.
            CommandResetFilter = new ActionCommand(p => { m_CurrentFilter.Reset(); },
                p => true);

            InitializeComponent();
            QueueRolls.SelectionChanged += QueueItemsDataGrid_SelectionChanged;
            DataContextChanged += TicketDataGridControl_DataContextChanged;
            Filter.DataContext = CurrentFilter;
            // Every loaded instance subscribes to the same static filter. An edit in any panel re-filters
            // each loaded instance that has FilterEnabled set.
            Loaded += (s, e) =>
            {
                // Removing the handler before adding it keeps exactly one subscription, even if
                // Loaded is raised more than once for the same control.
                m_CurrentFilter.PropertyChanged -= CurrentFilterChanged;
                m_CurrentFilter.PropertyChanged += CurrentFilterChanged;
                Filter.DataContext = m_CurrentFilter;
                // Passing a null property name applies the filter's current state at load time,
                // since changes made while the control was unloaded were not heard.
                CurrentFilterChanged(m_CurrentFilter, new PropertyChangedEventArgs(null));
            };
            // The static filter's event would otherwise keep a reference to this control after it
            // leaves the visual tree.
            Unloaded += (s, e) => { m_CurrentFilter.PropertyChanged -= CurrentFilterChanged; };
        }

        private void CurrentFilterChanged(object sender, PropertyChangedEventArgs e)
        {
            if (FilterEnabled)
            {
                // Makes sure the predicate is attached before refreshing, because it may be
                // missing if the items source was replaced.
                EvaluateFilterSettings(true, this);
                RefreshItemsSource();
            }
        }

        private void TicketDataGridControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // if the contents are grouped automatically go the extra mile and group the visible WatchingDirectoryQueue instance
            if (DataContext is WatchingDirectoryQueue && GroupingEnabled)
            {
                // Clearing all group descriptions first removes any other grouping on the shared
                // view, leaving OrderID as the only grouping level.
                UnGroup();
                Group("OrderID");
                if (QueueRolls.ItemsSource != null)
                {
                    CollectionViewSource.GetDefaultView(QueueRolls.ItemsSource).Refresh();
                }
            }
        }

        #region Dependency Property Callbacks
        private static void GroupingEnabledChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var res = d as TicketDataGridControl;
            if (res == null)
            {
                return;
            }

            switch (e.NewValue)
            {
                case bool b:
                    if (b)
                    {
                        // Group adds nothing if OrderID is already a group description, so turning
                        // grouping on again does not nest the groups twice.
                        res.Group("OrderID");
                    }
                    else
                    {
                        // With no argument, UnGroup clears every group description on the view,
                        // not only OrderID.
                        res.UnGroup();
                    }
                    break;
            }
        }

        private static void ItemsSourceChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var res = d as TicketDataGridControl;
            if (res == null)
            {
                return;
            }

            // The new rolls get the grouping and the filter the control is set to.
            res.QueueRolls.ItemsSource = (IEnumerable)e.NewValue;
            EvaluateFilterSettings(res.FilterEnabled, res);
            res.RefreshItemsSource();
        }

        private static void FilterEnabledChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var res = d as TicketDataGridControl;
            if (res == null)
            {
                return;
            }

            switch (e.NewValue)
            {
                case bool b:
                    // The filter panel is shown exactly when filtering is on. In WPF, assigning a
                    // view's Filter re-applies it, so no separate refresh is needed here.
                    res.ShowFilter = b;
                    EvaluateFilterSettings(b, res);
                    break;
            }
        }

        private static void EvaluateFilterSettings(bool filterEnabled, TicketDataGridControl ticketControl)
        {
            var viewSource = CollectionViewSource.GetDefaultView(ticketControl.QueueRolls.ItemsSource);
            // No view exists when the grid has no items source, and there is nothing to filter.
            if (viewSource == null)
            {
                return;
            }
            
            if (filterEnabled)
            {
                // The predicate is attached only when no filter is present, so it is never added
                // twice and does not replace a filter set elsewhere on the shared view.
                if (viewSource.Filter == null)
                {
                    viewSource.Filter += SelectedRollTickets_Filter;
                }
            }
            else
            {
                // Clears every predicate on the shared view, including one attached by another
                // control that shows the same collection.
                viewSource.Filter = null;
            }
        }
        #endregion

        #region Grouping
        public void Group(string groupDescription)
        {
            // A null, empty or blank name is ignored.
            if (!string.IsNullOrWhiteSpace(groupDescription))
            {
                // If the default view does not derive from CollectionView, the cast gives null and
                // nothing is grouped.
                var collectionView = CollectionViewSource.GetDefaultView(QueueRolls.ItemsSource) as CollectionView;
                if (collectionView != null)
                {
                    // The match ignores case, so for example "orderid" counts as the existing
                    // "OrderID" grouping and no second level is added.
                    var alreadyGrouped = collectionView.GroupDescriptions
                                                           ?.OfType<PropertyGroupDescription>()
                                                           .FirstOrDefault(pgd => pgd.PropertyName.Equals(groupDescription, StringComparison.InvariantCultureIgnoreCase));

                    if (alreadyGrouped == null)
                    {
                        collectionView.GroupDescriptions.Add(new PropertyGroupDescription(groupDescription));
                    }
                }
            }
        }

        public void UnGroup(string groupDescription = null)
        {
            var collectionView = CollectionViewSource.GetDefaultView(QueueRolls.ItemsSource) as CollectionView;
            if (collectionView != null)
            {
                if (string.IsNullOrWhiteSpace(groupDescription))
                {
                    // A null or blank name clears all grouping.
                    collectionView.GroupDescriptions.Clear();
                }
                else
                {
                    var grouped = collectionView.GroupDescriptions?.OfType<PropertyGroupDescription>()
                                       .FirstOrDefault(pgd => pgd.PropertyName.Equals(groupDescription, StringComparison.InvariantCultureIgnoreCase));
                    if (grouped != null)
                    {
                        // Only the first case-insensitive match is removed.
                        collectionView.GroupDescriptions.Remove(grouped);
                    }
                }
            }
        }
        #endregion

        private void QueueItemsDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Copies the grid's selection into the dependency property so that bindings see it,
            // then passes the grid's event on with the grid as the sender.
            SelectedItem = QueueRolls.SelectedItem;
            SelectionChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Grouping is added again here because a newly assigned collection has its own default
        /// view, without the grouping of the previous one.
        /// </summary>
        public void RefreshItemsSource()
        {
            if (QueueRolls.ItemsSource != null)
            {
                if (GroupingEnabled)
                {
                    Group("OrderID");
                }
                // Refresh runs the filter predicate again and rebuilds the groups for the current
                // items.
                CollectionViewSource.GetDefaultView(QueueRolls.ItemsSource).Refresh();
            }
        }

        private void ShowHideDetails(object sender, RoutedEventArgs e)
        {
            // Walks up the visual tree from the sender to the nearest DataGridRow and toggles that
            // row's details between visible and collapsed. If no row is found, nothing changes.
            Visual visual = sender as Visual;
            while (visual != null)
            {
                if (visual is DataGridRow dgr)
                {
                    dgr.DetailsVisibility = (dgr.DetailsVisibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible);
                    break;
                }

                visual = VisualTreeHelper.GetParent(visual) as Visual;
            }
        }


        public ItemCollection Items
        {
            get { return QueueRolls.Items; }
        }

        public int SelectedIndex
        {
            get { return QueueRolls.SelectedIndex; }
            set { QueueRolls.SelectedIndex = value; }
        }

        /// <summary>
        /// Gets the currently selected items in the datagrid.
        /// </summary>
        public IList SelectedItems
        {
            get { return QueueRolls.SelectedItems; }
        }

        private static bool SelectedRollTickets_Filter(object item)
        {
            // An empty filter accepts every item, including items that are not IRollTicket.
            if (m_CurrentFilter.IsEmpty())
            {
                return true;
            }
            else if (item is IRollTicket rt &&
                m_CurrentFilter.HasMatch(rt))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Raises the <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="propertyName">Name of the property that was changed.</param>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The event starts with an empty handler, so it can be raised without a null check.
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
