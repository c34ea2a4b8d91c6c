using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using nqWpfControls = TubeWpfControls;
using TubeWpfControls.Commands;
using TubeContracts.MVVM;

namespace TubeWpfControls.MVVM
{
	public partial class GenericWindow : CleanWindow
	{
		#region Constructor
		
		/// <summary>
		/// Initializes a new instance of the <see cref="GenericWindow"/>class.
		/// </summary>
		public GenericWindow()
		{
			CommandClose = new ActionCommand(p => this.Close(), p => true);
			DataContext = this;
			InitializeComponent();
			// The window stays on top unless a debugger is attached, when it is on top only if the
			// Topmost argument is given.
			Topmost = !System.Diagnostics.Debugger.IsAttached
				|| AuxiliaryFunctions.CommandLineParser.Arguments.Instance["Topmost"].IsSet;
		}

		#endregion Constructor

		#region Overrides

		protected override void OnClosing(CancelEventArgs e)
		{
			/* always cancel closing of this window. methods handling this
			 * event will dispose of it on their own */
			e.Cancel = true;
			this.Hide();
			if(ContentControl.Content is FrameworkElement view)
			{
				if(view.DataContext is IViewModelBase vm)
				{
					vm.CloseRequested -= this.Close;
				}
			}
		}

		#endregion Overrides

		#region Commands

		public ActionCommand CommandClose { get; private set; }

		#endregion Commands

		#region Internal Accessors

		internal void Show(TubeContracts.MVVM.IViewBase view, bool showOKButton, bool modal)
		{
			if (view == null) return;
			this.Title = view.Title;
			ContentControl.Content = view;

			// wire up any close() calls
			if (view is FrameworkElement fe)
			{
				if(fe.DataContext is IViewModelBase vm)
				{
					// Paired with the removal in OnClosing; the view model's CloseRequested then
					// routes to Close, which hides the window.
					vm.CloseRequested += this.Close;
				}
			}

			ButtonOK.Visibility = showOKButton ? Visibility.Visible : Visibility.Collapsed;
			ButtonClose.Visibility = showOKButton ? Visibility.Collapsed : Visibility.Visible;

			if (modal)
			{
				// ShowDialog blocks until the window is hidden by Close.
				this.ShowDialog();
			}
			else
			{
				base.Show();
			}

		} // Show()

		#endregion Internal Accessors
	} // class GenericWindow
}
