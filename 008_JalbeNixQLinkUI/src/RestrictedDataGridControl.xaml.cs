/*
 * Restyles the inherited QueueRolls grid into a bare strip 27 pixels high, with no headers or
 * scroll bars, and keeps its selection on the last item.
 */
using System.Windows;
using System.Windows.Controls;

namespace JalbeNix.QLink.UI
    {
    public class RestrictedDataGridControl : TicketDataGridControl
        {
        public RestrictedDataGridControl()
            {
            QueueRolls.VerticalAlignment = VerticalAlignment.Bottom;
            QueueRolls.BorderThickness = new Thickness(1);
            QueueRolls.HeadersVisibility = DataGridHeadersVisibility.None;
            QueueRolls.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
            QueueRolls.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            QueueRolls.Height = 27;

            this.SelectionChanged += RestrictedDataGridControl_SelectionChanged;
            }

        private void RestrictedDataGridControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
            // With nothing selected there is nothing to move; otherwise, with five items the
            // selection moves to index 4 and is scrolled into view.
            if(QueueRolls.SelectedIndex < 0)
                return;
            QueueRolls.SelectedIndex = QueueRolls.Items.Count - 1;
            QueueRolls.ScrollIntoView(QueueRolls.SelectedItem);
            }
        }
    }
