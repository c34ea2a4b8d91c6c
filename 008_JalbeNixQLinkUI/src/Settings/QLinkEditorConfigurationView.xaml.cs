/*
 * Code-behind that only loads the XAML layout of the editor configuration.
 */
using System.Windows.Controls;

namespace JalbeNix.QLink.UI.Settings
{
	public partial class QLinkEditorConfigurationView : UserControl
	{
		public QLinkEditorConfigurationView()
		{
			InitializeComponent();
		}
	}
}
