/*
 * Lists every PDF found under the reports directory and its subdirectories, narrows the list by a
 * substring typed on an on-screen keyboard, and lets the user view, copy to a chosen drive, or
 * delete the selected report. m_Reports holds the full scan, and Refresh_listBox_Reports_Items
 * rebuilds the visible list from it whenever the filter changes. ConfigureComponents then enables
 * the action buttons only while an item is selected. At most one keyboard window exists at a time;
 * it follows this window when it moves and is closed with it.
 */
using NLog;
using Brilato.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TubeControls;
using TubeResources;
using TubeWpfControls;
using TubeWpfControls.Utilities;

namespace TubeForms
{
	public partial class nqReportManagementWindow : Form
	{
		#region logging
		private static Logger log = LogManager.GetCurrentClassLogger();

        #endregion

        #region Nested types
        /// <summary>
        /// Wraps a file path; ToString returns only the file name, which is what the list box shows
        /// and what the delete prompt and log messages print.
        /// </summary>
        class PDFReportFile
        {
            FileInfo m_FileInfo;
            public string FileName => m_FileInfo.Name;
            public string FullPath => m_FileInfo.FullName;
            public PDFReportFile(string path)
            {
                m_FileInfo = new FileInfo(path);
            }
            public override string ToString()
            {
                return m_FileInfo.Name;
            }
        }
        #endregion

        /// <summary>
        /// Unfiltered result of the last directory scan; the list box shows a filtered subset of
        /// it.
        /// </summary>
        private List<PDFReportFile> m_Reports = new List<PDFReportFile>();

        /// <summary>
        /// The empty string matches every name, because Contains("") is true.
        /// </summary>
        private string currentReportNameFilter = "";

        /// <summary>
        /// Null while no keyboard is open; textKeyboard_FormClosed sets it back to null so a later
        /// click can open a new one.
        /// </summary>
        private nqTextKeyboard textKeyboard;

        public nqReportManagementWindow()
		{
			InitializeComponent();
			label_Filter.Text = UserMessages.FILTER;
		}

        private void nqReportManagementWindow_Load(object sender, EventArgs e)
		{
			RefreshReportNames();
		}

		private void ConfigureComponents()
		{
			// SelectedIndex is -1 when nothing is selected, as after the list is rebuilt.
			bool reportSelected = touchScrollListBox_Reports.SelectedIndex >= 0;
			textbox_CurrentReportNameFilter.Text = currentReportNameFilter;
			button_Load.Enabled = reportSelected;
			button_Save.Enabled = reportSelected;
			button_Delete.Enabled = reportSelected;
		}

		private void RefreshReportNames()
		{
			m_Reports.Clear();
			// Rescans the disk each time, so files added or removed outside this window appear.
			foreach (var path in Directory.GetFiles(AuxiliaryFunctions.IO.Directories.PathReports, "*.pdf", SearchOption.AllDirectories).ToArray())
			{
				m_Reports.Add(new PDFReportFile(path));
			}
			Refresh_listBox_Reports_Items();
        }
        private void Refresh_listBox_Reports_Items()
        {
            // Ordinal, case-sensitive substring match: filter "Tube" keeps "Tube_01.pdf" but drops
            // "tube_01.pdf".
            var names = (from reportFile in m_Reports where reportFile.FileName.Contains(currentReportNameFilter) select reportFile).ToArray();

            touchScrollListBox_Reports.Items.Clear();
            touchScrollListBox_Reports.Items.AddRange(names);
            label_NumberOfItems.Text = names.Length.ToString();
			ConfigureComponents();
		}

        private void SetWindowlocations()
        {
            Left = 0;
            Top = 0;
            SetTextKeyboardLocation();
        }

        private void SetTextKeyboardLocation()
        {
            if (textKeyboard != null)
            {
                // Right-aligns the keyboard with this window and lines its top up with the close
                // button.
                textKeyboard.Left = Right - textKeyboard.Width;
                textKeyboard.Top = Top + button_Close.Top;
            }
		}
        private void ShowFilterTextKeyboard()
		{
		
			// Guard keeps repeated clicks from opening a second keyboard.
			if (textKeyboard == null)
            {
				textKeyboard = new nqTextKeyboard();
				SetWindowlocations();
				// Text is set before TextChanged is subscribed, so the initial value triggers no
				// refresh.
				textKeyboard.Text = currentReportNameFilter;
                textKeyboard.TextChanged += textKeyboard_TextChanged;
                textKeyboard.FormClosed += textKeyboard_FormClosed;
                textKeyboard.Show();
            }
		}

        private void textbox_CurrentReportNameFilter_Click(object sender, EventArgs e)
		{
			ShowFilterTextKeyboard();
		}

        private void textKeyboard_TextChanged(object sender, EventArgs e)
        {
            currentReportNameFilter = textKeyboard.Text;
            Refresh_listBox_Reports_Items();
        }

        private void textKeyboard_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Unsubscribes and clears the field so the closed form is released and the next click
            // builds a fresh keyboard.
            textKeyboard.TextChanged -= textKeyboard_TextChanged;
            textKeyboard.FormClosed -= textKeyboard_FormClosed;
            textKeyboard = null;
        }
		private void touchScrollListBox_Reports_SelectedIndexChanged(object sender, EventArgs e)
		{
			ConfigureComponents();
		}
		private void button_Load_Click(object sender, EventArgs e)
		{
			  // Relies on this button being enabled only while an item is selected.
			  WindowHelper.ShowModal(new nqPdfViewerControlWindow(((PDFReportFile)touchScrollListBox_Reports.SelectedItem).FullPath));
		}

		private void button_Save_Click(object sender, EventArgs e)
		{
			nqDriveSelectionWindow driveSelectionWindow = new nqDriveSelectionWindow();
            if (WindowHelper.ShowModal(driveSelectionWindow) == DialogResult.OK)
			{
				// The window is disabled during the copy so no second action can start.
				Enabled = false;
				var report = default(PDFReportFile);
                var filepath = string.Empty;
				try
				{
					report = (PDFReportFile)touchScrollListBox_Reports.SelectedItem;
					filepath = Path.Combine(driveSelectionWindow.DriveName, report.FileName);
					// Keeps the report's file name and overwrites any file of that name at the
					// target.
					File.Copy(report.FullPath, filepath, true);
				}
				catch (Exception exception)
				{
					nqMessageBox.Show(UserMessages.COPYING_FAILED, nqMessageBox.nqMessageBoxButton.OK, true);
					log.Warn(exception, "Failed to copy report '{0}' to '{1}'", report, filepath);
					BringToFront();

				}
				Enabled = true;
			}
		}

        private void button_Delete_Click(object sender, EventArgs e)
		{
            if (nqMessageBox.Show(string.Format(UserMessages.DO_YOU_WANT_TO_DELETE_THE_REPORT, touchScrollListBox_Reports.SelectedItem),nqMessageBox.nqMessageBoxButton.YesNo, true) == DialogResult.Yes)
			{
				var report = (PDFReportFile) touchScrollListBox_Reports.SelectedItem;
				try
				{
					// If deletion throws, the Remove is skipped; RefreshReportNames below rescans
					// the disk in either case.
					File.Delete(report.FullPath);
					m_Reports.Remove(report);
				}
				catch (Exception exception)
				{
                    new InteractionWindow(string.Format(UserMessages.REPORT_DELETE_FAILED, report, exception.Message)).Show();
                    log.Info(exception, "Error deleting report {0}", report);
				}
				RefreshReportNames();
			}
		}

		private void button_Close_Click(object sender, EventArgs e)
		{
			Close();
		}

        private void nqReportManagement_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Closing the keyboard raises its FormClosed handler, which clears the field.
			if (textKeyboard != null)
			{
				textKeyboard.Close();
			}
		}

        private void nqReportManagement_Move(object sender, EventArgs e)
        {
            SetTextKeyboardLocation();
        }

        private void nqReportManagementWindow_Activated(object sender, EventArgs e)
        {
            // When activated while unable to take focus, such as while disabled during a copy, the
            // window sends itself behind others.
            if (!this.CanFocus)
            {
                this.SendToBack();
            }
        }
    }
}
