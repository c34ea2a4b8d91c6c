/*
 * Lets an operator load, unload or delete roll tickets from a WatchingDirectoryQueue shown in
 * QueueItemsDataGrid. The dialog is its own DataContext, so the XAML binds to its commands, queue
 * properties and CurrentRoll, which records the roll last loaded through LoadTicket. Loading
 * passes the chosen ticket and the invert-map check box to the RollSelected callback. Unloading,
 * or deleting the loaded ticket, resets CurrentRoll to a clone of RollTicket.Empty and calls
 * RollUnloaded. A close request is cancelled and the window is hidden instead, and each activation
 * re-reads the grid's source, so one instance is reused across showings.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;

using TubeSystem.Objects.Orders;
using TubeWpfControls.Commands;
using TubeStorage.Persistence;
using Brilato.Core;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using TubeResources;



namespace TubeWpfControls.Workflow
{
	/// <summary>
	/// Interaction logic for WPFRewinderGetRollDialog.xaml
	/// </summary>
	/// 

    public partial class WPFRewinderGetRollDialog : Window
	{
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the caller's name when none is passed; the setters below pass
        /// their names explicitly.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName= null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        

        /// <summary>
        /// Defaults to the shared RollTicket.Empty instance, while unload and delete assign a clone
        /// of it, so a reset roll is never reference-equal to the default.
        /// </summary>
        public static readonly DependencyProperty CurrentRollProperty
            = DependencyProperty.Register("CurrentRoll", typeof(RollTicket), typeof(WPFRewinderGetRollDialog), new PropertyMetadata(RollTicket.Empty));

        public RollTicket CurrentRoll
        {
            get { return (RollTicket)GetValue(CurrentRollProperty); }
            set
            {
                SetValue(CurrentRollProperty, value);
            }
        }
        
        public RelayCommand<RollTicket> DeleteRollTicketCommand { get; private set; }
        public ActionCommand UnloadRollCommand { get; private set; }
        public RelayCommand<RollTicket> LoadRollCommand { get; private set; }
        public ActionCommand CloseCommand { get; private set; }

        public Action<RollTicket, bool> RollSelected;
        public Action<bool> RollUnloaded;

        private WatchingDirectoryQueue<RollTicket>[] rollTicketQueues;
        public WatchingDirectoryQueue<RollTicket>[] RollTicketQueues 
        {
            get { return rollTicketQueues; }
            private set
            {
                if (rollTicketQueues != value)
                {
                    rollTicketQueues = value;
                    OnPropertyChanged("RollTicketQueues");
                }
            }
        }

        private WatchingDirectoryQueue<RollTicket> currentRollTicketQueue;
        public WatchingDirectoryQueue<RollTicket> CurrentTicketQueueQueue
        {
            get {return currentRollTicketQueue;}
            private set
            {
                if (currentRollTicketQueue != value)
                {
                    currentRollTicketQueue = value;
                    OnPropertyChanged("CurrentTicketQueueQueue");
                }
            }
        }

        public WPFRewinderGetRollDialog(WatchingDirectoryQueue<RollTicket> queue)
		{
            // The backing fields are written directly here, so no PropertyChanged is raised; the
            // single queue is also the current one.
            rollTicketQueues = new WatchingDirectoryQueue<RollTicket>[] { queue };
            currentRollTicketQueue = queue;

            // DataContext and the commands are set before InitializeComponent so that bindings
            // created by the XAML can read them; the command properties raise no change
            // notification, so a later assignment would not reach those bindings.
            DataContext = this;

            LoadRollCommand = new RelayCommand<RollTicket>(
                (RollTicket ticket) =>
                {
                    LoadTicket(ticket);
                },
                (RollTicket ticket) =>
                {
                    // Enabled for any non-null ticket, whatever the grid selection; LoadTicket
                    // still requires a selected row.
                    return ticket != null;
                }
            );

            DeleteRollTicketCommand = new RelayCommand<RollTicket>(
                (RollTicket ticket) =>
                {
                    DeleteFromCurrentQueue(ticket);
                },
                (RollTicket ticket) =>
                {
                    // Ignores the ticket parameter and enables deletion only while a grid row is
                    // selected.
                    return QueueItemsDataGrid.SelectedItem != null;
                }
            );

            UnloadRollCommand = new ActionCommand((object p) => { UnloadRoll(); }, (object p) => { return true; });

            CloseCommand = new ActionCommand((object p) => { Close(); }, (object p) => { return true; });

            InitializeComponent();
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();

        }

        #region Style Helper Stuff

        [DllImport("user32.dll")]
        static extern int SetWindowLong(IntPtr hwnd, int index, int value);

        [DllImport("user32.dll")]
        static extern int GetWindowLong(IntPtr hwnd, int index);

        const int GWL_STYLE = -16;
        const int WS_SYSMENU = 524288;
        const int MaximizeIcon = 65536;
        const int MinimizeIcon = 131072;
        #endregion

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            // The ItemsSource binding is re-read and the items refreshed, so the grid shows the
            // queue's current content on every activation; the first row is then selected if there
            // are any rows.
            BindingExpression expression = QueueItemsDataGrid.GetBindingExpression(DataGrid.ItemsSourceProperty);
            if (expression != null)
            { 
                expression.UpdateTarget(); 
            }

            QueueItemsDataGrid.Items.Refresh();
            if (QueueItemsDataGrid.Items.Count > 0)
            {  
                QueueItemsDataGrid.SelectedIndex = 0;
            }
        }

		
		private void ButtonClose_Click(object sender, RoutedEventArgs e)
		{
            Close();
		}

        private void ButtonLoadRoll_Click(object sender, RoutedEventArgs e)
        {
            var handler = RollSelected;

            // Without a subscriber or a selection nothing is reported, but the dialog still
            // closes. An indeterminate check box counts as not inverted. This path does not set
            // CurrentRoll.
            if ((handler != null) && (QueueItemsDataGrid.SelectedIndex >= 0))
            {
                RollTicket ticket = (RollTicket)QueueItemsDataGrid.SelectedItem;
                bool invertRollMap = (CheckBoxInvertRollMap.IsChecked.HasValue && CheckBoxInvertRollMap.IsChecked.Value);
                handler(ticket, invertRollMap);
            }

            Close();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Cancel is set before the base call, so Closing handlers see the close as cancelled.
            // Every Close in this dialog therefore only hides it.
            e.Cancel = true;
            base.OnClosing(e);
            Hide();
        }

        private void ShowHideDetails(object sender, RoutedEventArgs e)
        {
            // Walks up from the clicked element to its nearest DataGridRow and toggles that row's
            // details; without an enclosing row nothing changes.
            Visual visual = sender as Visual;
            while (visual != null)
            {
                if (visual is DataGridRow)
                {
                    DataGridRow row = (DataGridRow)visual;
                    row.DetailsVisibility = row.DetailsVisibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
                    break;
                }
                visual = VisualTreeHelper.GetParent(visual) as Visual;
            }
        }

        private void DeleteFromCurrentQueue(RollTicket ticket)
        {
            // Nothing is removed unless the user answers Yes to a prompt built from the ticket's
            // roll and article IDs.
            if (nqMessageBox.Show(
                    string.Format(UserMessages.ROLL_DELETE_FROM_QUEUE, ticket.RollID, ticket.ArticleID),
                    nqMessageBox.nqMessageBoxButtons.YesNo
                    ) == System.Windows.Forms.DialogResult.Yes)
            {
                currentRollTicketQueue.Dequeue(ticket);

                // Tickets are matched by RollUniqueID, not by reference; only deleting the loaded
                // roll resets CurrentRoll and reports false.
                if (ticket.RollUniqueID.Equals(CurrentRoll.RollUniqueID))
                {
                    CurrentRoll = RollTicket.Empty.Clone();
                    RollUnloaded?.Invoke(false);
                }
            }
        }

        private void LoadTicket(RollTicket selectedItem)
        {
            Action<RollTicket, bool> handler = RollSelected;

            // CurrentRoll is set only after a RollSelected handler has run for a selected row; the
            // dialog closes either way.
            if ((handler != null) && (QueueItemsDataGrid.SelectedIndex >= 0))
            {
                bool invertRollMap = (CheckBoxInvertRollMap.IsChecked.HasValue && CheckBoxInvertRollMap.IsChecked.Value);
                handler(selectedItem, invertRollMap);
                CurrentRoll = selectedItem;
            }

            Close();
        }

        private void UnloadRoll()
        {
            // Resets even when no roll is loaded, and reports true, whereas deleting the loaded
            // roll reports false.
            CurrentRoll = RollTicket.Empty.Clone();
            RollUnloaded?.Invoke(true);
        }
    }    

}
