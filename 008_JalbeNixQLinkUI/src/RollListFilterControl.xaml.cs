/*
 * Hosts the roll list filter inputs; pressing Escape in one of its text boxes clears the filter's
 * text criteria by calling Reset on Filter.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace JalbeNix.QLink.UI
{
    /// <summary>
    /// RollListFilterControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class RollListFilterControl : UserControl
    {
        public RollListFilterControl()
        {
            InitializeComponent();
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Escape)
                Filter.Reset();
        }
    }
}
