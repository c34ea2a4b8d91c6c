/*
 * Backs an archiving settings view with one grid row per roll state. The constructor makes the
 * control its own DataContext and gets the settings and license services from the service
 * registry. It picks the listed roll states by whether a license feature is on, then wraps the
 * archive settings in adapters for the grid. A single left click puts an editable cell into edit
 * mode. A button lets the user pick the selected row's destination folder in a folder dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeSystem.Objects.Orders;
using TubeSystem.Workflow.Archiving;
using UserControl = System.Windows.Controls.UserControl;
using DataGridCell = System.Windows.Controls.DataGridCell;

namespace JalbeNix.QLink.UI.Settings
{
	public partial class QLinkArchiverSettingsView : UserControl, INotifyPropertyChanged
	{
		/// <summary>
		/// Set when the field is initialized, before the constructor body runs. If it is null, the
		/// constructor leaves the view empty.
		/// </summary>
		private ISettingsService m_SettingService = (ISettingsService)ServiceExtensions.Services[ServiceType.Settings];

		public event PropertyChangedEventHandler PropertyChanged;

		
		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		private ArchivingSettings m_Settings;

		private ObservableCollection<ArchivingSettingAdapter> m_archiverSettings;
		/// <summary>
		/// The setter raises a change notification, so bindings against this control pick up a
		/// replaced collection.
		/// </summary>
		public ObservableCollection<ArchivingSettingAdapter> ArchiverSettings
		{
			get { return m_archiverSettings; }
			set
			{
				this.m_archiverSettings = value;
				this.OnPropertyChanged("ArchiverSettings");
			}
		}

		public QLinkArchiverSettingsView()
		{
			DataContext = this;
			InitializeComponent();

			var licenseService = ServiceExtensions.Services[ServiceType.License] as ILicenseService;
			// If either service is missing, m_Settings and ArchiverSettings both stay null.
			if (m_SettingService == null || licenseService == null)
				return;

			IEnumerable<RollState> states;

			// With the feature enabled, only Sealed gets a row. Otherwise every RollState gets one
			// except Any, Production and Archived.
			if (licenseService.IsLicenseFeatureEnabled(Licenses.FunctionalityQLink))
				states = Enum.GetValues(typeof(RollState)).Cast<RollState>().Where(state => state == RollState.Sealed);
			else
				states =Enum.GetValues(typeof(RollState)).Cast<RollState>().Where(state =>
					state != RollState.Any && state != RollState.Production && state != RollState.Archived);

			m_Settings = (ArchivingSettings)m_SettingService[SettingsType.Archive];

			ArchiverSettings = ArchivingSettingAdapter.GetList(m_Settings, states);
		}

		/// <summary>
		/// Returns the chosen folder, or the input unchanged if the dialog is cancelled. The dialog
		/// starts at the current value only when it parses as an absolute URI. For example,
		/// "C:\Archive" round-trips through LocalPath, while a relative path starts the dialog with
		/// nothing selected.
		/// </summary>
		private static string ChooseDirectory(string result)
		{
			using (var folderBrowserDialog = new FolderBrowserDialog())
			{
				folderBrowserDialog.RootFolder = Environment.SpecialFolder.MyComputer;
				Uri tempUri;
				folderBrowserDialog.SelectedPath = Uri.TryCreate(result, UriKind.Absolute, out tempUri) ? tempUri.LocalPath : string.Empty;
				if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
				{
					result = folderBrowserDialog.SelectedPath;
				}
			}
			return result;
		}

		private void DataGridCell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			var cell = sender as DataGridCell;

			EditCell(cell, e);
		}

		private void EditCell(DataGridCell cell, System.Windows.RoutedEventArgs e)
		{
			// Cells already in edit mode, read-only cells and template columns keep the grid's
			// default click handling.
			if (cell == null || cell.IsEditing || cell.IsReadOnly || cell.Column is DataGridTemplateColumn)
				return;
			if (!cell.IsFocused)
			{
				cell.Focus();
			}
			// The mouse event is passed so the column's editing element can receive the click that
			// started the edit.
			DataGridQueues.BeginEdit(e);

			// This empty Background-priority call blocks until higher-priority dispatcher work
			// queued by the edit has run.
			cell.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate { }));
		}

		private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			var item = this.DataGridQueues.SelectedItem as ArchivingSettingAdapter;

			// Does nothing if no row is selected or the row has no folder.
			if (item?.DestinationFolder == null)
				return;

			item.DestinationFolder = ChooseDirectory(item.DestinationFolder);
		}
	}
}
