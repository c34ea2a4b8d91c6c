/*
 * Shows the current order's roll counters in a data grid and keeps them fresh from two sources:
 * storage job load and save events, and a two-second background timer that refreshes only while
 * the control is visible. The control is its own DataContext, so XAML bindings resolve against
 * CurrentOrder. An order load replaces CurrentOrder; until then it holds the order that was
 * current when the type was initialized.
 */
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using static Brilato.Core.GD.Production;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System;
using System.Linq;
using TubeWpfControls.Extensions;
using Brilato.Core.Services;
using JalbeNix.Utils;

namespace JalbeNix.QLink.UI
    {
    /// <summary>
    /// OrderNetCountersControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OrderNetCountersControl : UserControl
        {
        #region Members

        /// <summary>
        /// Read from the service registry when the control is built; the constructor checks it for
        /// null and then skips all storage subscriptions.
        /// </summary>
        private readonly IStorageService m_storageService = (IStorageService)ServiceExtensions.Services[ServiceType.Storage];

        /// <summary>
        /// The default value OrderManagement.Current is read once, when the static field is
        /// initialized, so later changes to the current order reach the control only through the
        /// OrderLoad handler.
        /// </summary>
        public readonly static DependencyProperty CurrentOrderProperty = DependencyProperty.Register
        (
            "CurrentOrder",
            typeof(TubeSystem.Workflow.NetCounters.IOrder),
            typeof(OrderNetCountersControl),
            new PropertyMetadata(OrderManagement.Current)
        );

        #endregion

        #region Properties

        public TubeSystem.Workflow.NetCounters.IOrder CurrentOrder
            {
            get { return (TubeSystem.Workflow.NetCounters.IOrder)GetValue(CurrentOrderProperty); }
            set { SetValue(CurrentOrderProperty, value); }
            }

        #endregion

        public OrderNetCountersControl()
            {
            // Set before InitializeComponent so that bindings created while the XAML loads already
            // resolve against this control.
            DataContext = this;

            InitializeComponent();

            if(this.InVisualStudio())
                return;

            // The timer is created before the storage check, so the grid still refreshes on ticks
            // when no storage service is registered.
            initUpdateViewTimer();

            if(m_storageService == null)
                return;

            m_storageService.JobLoad += (Action<IStorage>)(Invoker<IStorage>)new Action<IStorage>(StorageService_ArticleChanged);
            m_storageService.JobSave += (Action<IStorage>)(Invoker<IStorage>)new Action<IStorage>(StorageService_ArticleChanged);
            m_storageService.OrderLoad += (Action<IStorage>)(Invoker<IStorage>)new Action<IStorage>(StorageService_OrderLoad);
            }

        private void StorageService_OrderLoad(IStorage obj)
            {
            CurrentOrder = ((OrderStorageEventArgs)obj.Info).Order;
            }

        private void StorageService_ArticleChanged(IStorage obj)
            {
            ActualizeView();
            }

        internal void ActualizeView()
            {
            var currRolls = OrderManagement.Current.RollCounters.ToArray();
            // The grid is expected to hold one row more than there are roll counters; with three
            // counters, any count other than four re-reads the ItemsSource binding, and a refresh
            // follows in every case.
            if(DataGridNetCounter.Items.Count != currRolls.Length + 1)
                DataGridNetCounter.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();

            DataGridNetCounter.Items.Refresh();
            }

        #region UpdateTimer

        DispatcherTimer UpdateViewTimer;

        private void initUpdateViewTimer()
            {
            // This constructor overload starts the timer at once; StartTimer and StopTimer only
            // toggle IsEnabled.
            UpdateViewTimer = new DispatcherTimer(new TimeSpan(0, 0, 2), DispatcherPriority.Background, UpdateViewTimer_Tick, Dispatcher.CurrentDispatcher);
            }

        private void UpdateViewTimer_Tick(object sender, EventArgs e)
            {
            if(IsVisible)
                ActualizeView();
            }

        private void StartTimer()
            {
            if(!UpdateViewTimer.IsEnabled)
                UpdateViewTimer.IsEnabled = true;
            }

        private void StopTimer()
            {
            if(UpdateViewTimer.IsEnabled)
                UpdateViewTimer.IsEnabled = false;
            }

        #endregion
        }
    }
