/*
 * A draggable window that shows the order ID and the current article ID, filled from storage order
 * load and save events and from order position changes. Closing only hides it, so the same
 * instance can be shown again; Dispose removes the storage handlers.
 */
using JalbeNix.QLink.Utility;
using JalbeNix.QLink.UI;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TubeWpfControls.Extensions;
using JalbeNix.Utils;
using Brilato.Core.Services;

namespace JalbeNix.QLink.UI
    {
    /// <summary>
    /// OrderNetCountersWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OrderNetCountersWindow : System.Windows.Window, IDisposable
        {
        private readonly IStorageService m_storageService = (IStorageService)ServiceExtensions.Services[ServiceType.Storage];

        public OrderNetCountersWindow()
            {
            InitializeComponent();

            if(this.InVisualStudio())
                return;

            // PositionChanged is reached through the Order type itself, so this handler hears
            // position changes of any order, not only the loaded one.
            TubeSystem.Workflow.NetCounters.Order.PositionChanged += (Action<TubeSystem.Workflow.NetCounters.IOrder>)(Invoker<TubeSystem.Workflow.NetCounters.IOrder>)new Action<TubeSystem.Workflow.NetCounters.IOrder>(Order_PositionChanged);
            m_storageService.OrderLoad += (Action<IStorage>)(Invoker<IStorage>)new Action<IStorage>(OrderChange);
            m_storageService.OrderSave += (Action<IStorage>)(Invoker<IStorage>)new Action<IStorage>(OrderChange);
            }

        private void Order_PositionChanged(TubeSystem.Workflow.NetCounters.IOrder order)
            {
            // A null position leaves the article text as it was.
            if(order.CurrentPosition != null)
                ArticleID.Text = order.CurrentPosition.ArticleID;
            }

        void OrderChange(IStorage obj)
            {
            var storageOrder = ((OrderStorageEventArgs)obj.Info).Order;

            OrderID.Text = storageOrder.OrderID;
            if(storageOrder.CurrentPosition != null)
                ArticleID.Text = storageOrder.CurrentPosition.ArticleID;
            }

        protected override void OnClosing(CancelEventArgs e)
            {
            // Cancelling keeps the window alive; after Hide it can be shown again with its fields
            // intact.
            e.Cancel = true;
            Hide();
            }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
            {
            Hide();
            }

        public void ResetOrderData(string newJobName)
            {
            // Writes the job name into the article field; the order field is left unchanged.
            ArticleID.Text = newJobName;
            }

        public void Dispose()
            {
            m_storageService.OrderLoad -= (Action<IStorage>)(Invoker<IStorage>)new Action<IStorage>(OrderChange);
            m_storageService.OrderSave -= (Action<IStorage>)(Invoker<IStorage>)new Action<IStorage>(OrderChange);
            }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
            {
            // DragMove requires the left button to be down, so other buttons are ignored.
            if(e.ChangedButton == MouseButton.Left)
                DragMove();
            }
        }
    }
