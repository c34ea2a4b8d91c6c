/*
 * A WinForms window lists the job folders found under the job directories and lets the user filter
 * them with an on-screen text keyboard. From the list it loads, saves, renames or deletes jobs.
 * Each time the window is shown it re-reads the folder names into the cached jobNames array. The
 * filter narrows that array into the list box, and the list selection flows into SelectedJobName,
 * whose setter re-enables the buttons through ConfigureComponents. The default job is always the
 * first list entry and can't be renamed or deleted. Save and Rename swap the modeless filter
 * keyboard for a modal one and reopen the filter keyboard afterwards.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AuxiliaryFunctions.IO;
using TubeContracts.Enums;
using TubeControls;
using JalbeNix.ServiceRegistry;
using TubeResources;
using TubeUpdate;
using JalbeNix.ServiceRegistry.ServiceContracts;
using Brilato.Core;
using TubeWpfControls.Utilities;
using static JalbeNix.ServiceRegistry.ServiceExtensions;

namespace TubeForms
{
    public class nqJobManagementWindow : Form
    {
        /// <summary>
        /// Starts with an empty handler, so buttonResetJob_Click can raise it without a null check
        /// even when nobody has subscribed.
        /// </summary>
        public event Action ResetJob = () => { };
        /// <summary>
        /// An empty filter matches every name, because Contains("") is true. The value survives
        /// list refreshes and is written back into the text box by ConfigureComponents.
        /// </summary>
        private string currentJobNameFilter = "";
        /// <summary>
        /// Resolved once, when the window is constructed, unlike the service properties at the end
        /// of the class, which are resolved on each access.
        /// </summary>
        private IReferenceImageService m_ReferenceImageService = Services[ServiceType.ReferenceImageService] as IReferenceImageService;

        /// <summary>
        /// Null means nothing is selected, which disables Load, Rename and Delete.
        /// </summary>
        private string m_selectedJobName;
        /// <summary>
        /// Non-null while a keyboard window is open. It is reset to null when the filter keyboard
        /// closes and after each modal use.
        /// </summary>
        private nqTextKeyboard textKeyboard;
        /// <summary>
        /// Sorted folder names without the default job entry. Filtering reads from this cache
        /// instead of the disk, and Save checks it to decide whether to ask before overwriting.
        /// </summary>
        private string[] jobNames;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button button_Load;
        private System.Windows.Forms.Button button_Save;
        private System.Windows.Forms.Button button_Rename;
        private System.Windows.Forms.Button button_Delete;
        private System.Windows.Forms.Label label_Job;
        private System.Windows.Forms.Label label_CurrentlyLoadedJobName;
        private System.Windows.Forms.Label label_Filter;
        private System.Windows.Forms.TextBox textbox_CurrentJobNameFilter;
        private TubeControls.nqCustomListBox touchScrollListBox_Jobs;
        private System.Windows.Forms.Label label_NumberOfItems;
        private System.Windows.Forms.Button button_Cancel;
        private System.Windows.Forms.Button button_ResetJob;
        private System.Windows.Forms.Button button_MIS_Request;

        /// <summary>
        /// Every assignment re-runs ConfigureComponents, so the button states follow the list
        /// selection.
        /// </summary>
        private string SelectedJobName
        {
            get => m_selectedJobName;
            set
            {
                m_selectedJobName = value;
                ConfigureComponents();
            }
        }

        public nqJobManagementWindow(bool isQLink)
        {
            InitializeComponent();

            // Set after InitializeComponent so it replaces the text the resources applied.
            this.label_Filter.Text = UserMessages.FILTER;
        }

        /// <summary>
        /// VisibleChanged also fires on hide, so the disk is re-read only when the window becomes
        /// visible.
        /// </summary>
        private void nqJobManagementWindow_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                RefreshJobNames();
                ConfigureComponents();
            }
        }

        /// <summary>
        /// Rename and Delete compare against the default job text with a current-culture,
        /// case-insensitive match. If that text is "Default", then "default" is blocked as well.
        /// The MIS button is shown only when the registry resolves a CERM service.
        /// </summary>
        private void ConfigureComponents()
        {
            var isJobSelected = this.SelectedJobName != null;
            this.label_CurrentlyLoadedJobName.Text = StorageService.CurrentReportJobName;
            this.textbox_CurrentJobNameFilter.Text = currentJobNameFilter;
            this.button_Load.Enabled = isJobSelected;
            this.button_Rename.Enabled = isJobSelected && !UserMessages.DEFAULT_JOB.Equals(this.SelectedJobName, StringComparison.CurrentCultureIgnoreCase);
            this.button_Delete.Enabled = isJobSelected && !UserMessages.DEFAULT_JOB.Equals(this.SelectedJobName, StringComparison.CurrentCultureIgnoreCase);
            this.button_MIS_Request.Visible = CermService != null;
        }

        /// <summary>
        /// Save and Rename pass the new name here so it ends up selected after the reload.
        /// </summary>
        private void RefreshJobNames(string jobNameToSelect = null)
        {
            jobNames = GetJobNames().ToArray();
            Refresh_listBox_Jobs_Items(jobNameToSelect);
        }

        private static IEnumerable<string> GetJobNames()
        {
            // Keeps only the last path segment, which is the folder name, and sorts with the
            // default string comparer. The directories are read only when the result is
            // enumerated.
            return Directories.JobDirectories.Select(x => Path.GetFileName(x)).OrderBy(x => x);
        }

        /// <summary>
        /// Public variant for other callers: it yields the default job first, then the same sorted
        /// folder names.
        /// </summary>
        public static IEnumerable<string> GetJobsWithDefault()
        {
            yield return UserMessages.DEFAULT_JOB;
            foreach (var jobName in GetJobNames())
                yield return jobName;
        }

        private void Refresh_listBox_Jobs_Items(string jobNameToSelect = null)
        {
            // The match is case-sensitive, so the filter "ab" does not match "AB-01". With 5
            // folders of which 2 match, the list shows 3 entries, because the default job is
            // always added, but the counter shows "2".
            var jobNamesFiltered = jobNames.Where(jobName => jobName.Contains(currentJobNameFilter)).ToArray();

            touchScrollListBox_Jobs.Items.Clear();
            touchScrollListBox_Jobs.Items.Add(UserMessages.DEFAULT_JOB);
            touchScrollListBox_Jobs.Items.AddRange(jobNamesFiltered);
            label_NumberOfItems.Text = jobNamesFiltered.Length.ToString();
            if (jobNameToSelect == null)
            {
                // Count is always at least 1 because the default job was just added, so index 0
                // selects the default job.
                if (touchScrollListBox_Jobs.Items.Count > 0)
                {
                    touchScrollListBox_Jobs.SelectedIndex = 0;
                }
            }
            else
            {
                touchScrollListBox_Jobs.SelectedItem = jobNameToSelect;
            }

            // Reads the selection back from the list box so the field matches what is actually
            // selected (null if nothing is), and the setter then refreshes the buttons.
            this.SelectedJobName = touchScrollListBox_Jobs.SelectedItem as string;
        }

        /// <summary>
        /// Pins the window to the screen's top-left corner before placing the keyboard relative to
        /// it.
        /// </summary>
        private void SetWindowlocations()
        {
            this.Left = 0;
            this.Top = 0;
            this.SetTextKeyboardLocation();
        }

        private void SetTextKeyboardLocation()
        {
            if (this.textKeyboard != null)
            {
                // Aligns the keyboard's right edge with the window's right edge. With Right 800
                // and keyboard Width 300, Left becomes 500. Top adds the Cancel button's offset
                // inside the window.
                this.textKeyboard.Left = this.Right - this.textKeyboard.Width;
                this.textKeyboard.Top = this.Top + this.button_Cancel.Top;
            }
        }

        private void ShowFilterTextKeyboard()
        {
            // Clearing the selection goes through the selection-changed handler, which leaves
            // SelectedJobName null and disables the job buttons while filtering.
            this.touchScrollListBox_Jobs.SelectedIndex = -1;
            // Only one filter keyboard exists at a time; further clicks do nothing while it is
            // open.
            if (this.textKeyboard == null)
            {
                this.textKeyboard = new nqTextKeyboard();
                SetWindowlocations();
                this.textKeyboard.Text = currentJobNameFilter;
                this.textKeyboard.TextChanged += new System.EventHandler(this.textKeyboard_TextChanged);
                this.textKeyboard.FormClosed += new FormClosedEventHandler(this.textKeyboard_FormClosed);
                this.textKeyboard.Show();
            }
        }

        private void textbox_CurrentJobNameFilter_Click(object sender, EventArgs e)
        {
            ShowFilterTextKeyboard();
        }

        private void textKeyboard_TextChanged(object sender, EventArgs e)
        {
            // Every keystroke re-filters the cached names. Because no name is passed, the
            // selection falls back to the default job.
            this.currentJobNameFilter = this.textKeyboard.Text;
            Refresh_listBox_Jobs_Items();
        }

        private void textKeyboard_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Detaching and clearing the field lets the next click on the filter box create a
            // fresh keyboard.
            this.textKeyboard.TextChanged -= new System.EventHandler(this.textKeyboard_TextChanged);
            this.textKeyboard.FormClosed -= new FormClosedEventHandler(this.textKeyboard_FormClosed);
            this.textKeyboard = null;
        }

        private void touchScrollListBox_Jobs_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.SelectedJobName = this.touchScrollListBox_Jobs.SelectedItem as string;
        }

        private void button_Load_Click(object sender, EventArgs e)
        {
            // If the compatibility check returns Cancel, the method leaves before the current job
            // name or the update flag changes.
            var updateIntention = CompatibilityUpdate.Check(
                Path.Combine(Directories.PathJobs, this.SelectedJobName),
                this.SelectedJobName);

            if (updateIntention == UpdateIntention.Cancel)
                return;

            // The update flag and the current job name are both set before LoadJob runs.
            tsProductionData.Instance.UpdateJobBeforeLoad = updateIntention == UpdateIntention.Update;
            StorageService.CurrentJobName = this.SelectedJobName;
            ConfigureComponents();
            JobService.LoadJob();
            this.Hide();
        }

        private void button_Save_Click(object sender, EventArgs e)
        {
            // True when the filter keyboard is open. It is closed so the modal keyboard can take
            // its place, and it is reopened at the end.
            var wasFilterTextBoxClosed = this.textKeyboard != null;
            if (wasFilterTextBoxClosed)
            {
                this.textKeyboard.Close();
            }

            this.textKeyboard = new nqTextKeyboard();
            this.SetWindowlocations();
            // Later assignments win, so the prefilled text is the selected list item if there is
            // one, otherwise the filter text, otherwise the displayed job name. With filter "ab"
            // and "ab-02" selected, the keyboard starts with "ab-02".
            if (!String.IsNullOrWhiteSpace(StorageService.CurrentDisplayJobName))
            {
                this.textKeyboard.Text = StorageService.CurrentDisplayJobName;
            }
            if (!String.IsNullOrWhiteSpace(this.textbox_CurrentJobNameFilter.Text))
            {
                this.textKeyboard.Text = textbox_CurrentJobNameFilter.Text.Trim();
            }
            if (this.touchScrollListBox_Jobs.SelectedItem is string selectedJobName)
            {
                this.textKeyboard.Text = selectedJobName.Trim();
            }

            if (WindowHelper.ShowModal(this.textKeyboard) == DialogResult.OK && !String.IsNullOrWhiteSpace(this.textKeyboard.Text))
            {
                var safeJobName = this.textKeyboard.Text.Trim();
                // The default job's display text, matched case-insensitively, maps to the fixed
                // folder name "DEFAULT_JOB". Every other name goes through MakeSafeFileName.
                if (UserMessages.DEFAULT_JOB.Equals(safeJobName, StringComparison.CurrentCultureIgnoreCase))
                {
                    safeJobName = "DEFAULT_JOB";
                }
                else
                {
                    safeJobName = Files.MakeSafeFileName(safeJobName);
                }
                // && binds tighter than ||, so the Yes/No prompt is skipped only for a new,
                // non-default name. Saving as an existing name or as the default job always asks
                // first. The message shows the typed text, not the cleaned name.
                if (!jobNames.Contains(safeJobName) && safeJobName != "DEFAULT_JOB" ||
                    nqMessageBox.Show(string.Format(UserMessages.OVERWRITE_JOB, this.textKeyboard.Text), nqMessageBox.nqMessageBoxButton.YesNo) == DialogResult.Yes)
                {
                    // A job other than the default is saved only when a reference image exists;
                    // otherwise the user is told to take one and the window hides without saving.
                    if (m_ReferenceImageService.ReferenceImagePresent || safeJobName == "DEFAULT_JOB")
                    {
                        StorageService.CurrentJobName = safeJobName;
                        StorageService.Save();
                        RefreshJobNames(safeJobName);
                        this.Hide();
                    }
                    else
                    {
                        nqMessageBox.Show(UserMessages.TAKE_REFERENCE_IMAGE_FIRST);
                        this.Hide();
                    }
                }
            }

            // The modal keyboard is never reused, whatever the outcome.
            this.textKeyboard = null;
            if (wasFilterTextBoxClosed)
            {
                ShowFilterTextKeyboard();
            }
        }

        /// <summary>
        /// Unlike Cancel, this also closes any open keyboard window.
        /// </summary>
        public void HideWindow()
        {
            if (this.textKeyboard != null)
            {
                this.textKeyboard.Close();
            }
            this.Hide();
        }

        private void button_Rename_Click(object sender, EventArgs e)
        {
            var wasFilterTextBoxClosed = this.textKeyboard != null;
            if (wasFilterTextBoxClosed)
            {
                this.textKeyboard.Close();
            }

            this.textKeyboard = new nqTextKeyboard();
            this.SetWindowlocations();
            this.textKeyboard.Text = this.SelectedJobName;
            // The lower-casing means a change of case only, such as "Job1" to "job1", is treated
            // as no change and no move is attempted.
            if (WindowHelper.ShowModal(this.textKeyboard) == DialogResult.OK && !String.IsNullOrWhiteSpace(this.textKeyboard.Text)
                && !string.Equals(this.SelectedJobName.ToLower(), this.textKeyboard.Text.ToLower()))
            {
                try
                {
                    var newName = this.textKeyboard.Text;
                    // If the move throws, for example because the target folder exists, the catch
                    // shows a message and logs the error, and the list is left as it was.
                    Directory.Move(Path.Combine(Directories.PathJobs, this.SelectedJobName), Path.Combine(Directories.PathJobs, newName));
                    RefreshJobNames(newName);
                }
                catch (Exception ex)
                {
                    new InteractionWindow(string.Format(UserMessages.JOB_RENAME_FAILED, this.SelectedJobName, this.textKeyboard.Text), InteractionWindowStatus.Cancel).Show();
                    log.Error(ex, "Could not rename job '{0}' to '{1}'.", this.SelectedJobName, this.textKeyboard.Text);
                }
            }

            this.textKeyboard = null;
            if (wasFilterTextBoxClosed)
            {
                ShowFilterTextKeyboard();
            }
        }

        private void button_Delete_Click(object sender, EventArgs e)
        {
            // Deletes the folder with all its contents. The refresh afterwards selects the default
            // job again.
            if (nqMessageBox.Show(string.Format(UserMessages.DO_YOU_WANT_TO_DELETE_THE_JOB, this.SelectedJobName), nqMessageBox.nqMessageBoxButton.YesNo) == DialogResult.Yes)
            {
                try
                {   
                    Directory.Delete(Path.Combine(Directories.PathJobs, this.SelectedJobName), true);
                    RefreshJobNames();
                }
                catch (Exception ex)
                {
                    new InteractionWindow(string.Format(UserMessages.JOB_DELETE_FAILED, this.SelectedJobName), InteractionWindowStatus.Cancel).Show();
                    log.Error(ex, "Could not delete job '{0}'.", this.SelectedJobName);
                }
            }
        }

        private void nqJobManagementWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closes the keyboard so it doesn't outlive the window.
            if (this.textKeyboard != null)
            {
                this.textKeyboard.Close();
            }
        }

        private void nqJobManagementWindow_Move(object sender, EventArgs e)
        {
            // Keeps the keyboard anchored to the window as the window moves.
            this.SetTextKeyboardLocation();
        }

        private void button_Cancel_Click(object sender, EventArgs e)
        {
            // Only the text box is cleared; currentJobNameFilter keeps its value, and
            // ConfigureComponents writes it back the next time the window is shown.
            this.textbox_CurrentJobNameFilter.Text = string.Empty;
            this.Hide();
        }

        private void buttonResetJob_Click(object sender, EventArgs e)
        {   
            // The window is hidden before ResetJob is raised, so handlers run with it already out
            // of view.
            this.Hide();

            this.ResetJob();
        }

        /// <summary>
        /// Activation of a window that can't take focus, for example while it is disabled, sends it
        /// behind other windows.
        /// </summary>
        private void nqJobManagementWindow_Activated(object sender, EventArgs e)
        {
            // Keep in background
            if (!this.CanFocus)
                this.SendToBack();
        }

        private void button_MIS_Request_Click(object sender, EventArgs e)
        {
            // The button is visible only when the service resolves. The window hides whether or
            // not the dialog is shown.
            CermService?.ShowRequestDialog();
            this.Hide();
        }

        /// <summary>
        /// Each access looks the service up again in the registry; the as-cast yields null if the
        /// entry is not of that type.
        /// </summary>
        private static IStorageService StorageService => Services[ServiceType.StorageService] as IStorageService;

        private static ICermService CermService => Services[ServiceType.CermService] as ICermService;

        private static IStatusMessageService StatusMessageService => Services[ServiceType.StatusMessageService] as IStatusMessageService;

        private ISettingsService SettingsService => Services[ServiceType.SettingsService] as ISettingsService;

        private static IJobService JobService => Services[ServiceType.JobService] as IJobService;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Applies localized resources to every control and wires the event handlers that drive the
        /// window, including VisibleChanged, Move, FormClosing and the list selection.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(nqJobManagementWindow));
            this.label_Job = new System.Windows.Forms.Label();
            this.label_CurrentlyLoadedJobName = new System.Windows.Forms.Label();
            this.label_Filter = new System.Windows.Forms.Label();
            this.textbox_CurrentJobNameFilter = new System.Windows.Forms.TextBox();
            this.label_NumberOfItems = new System.Windows.Forms.Label();
            this.button_Delete = new System.Windows.Forms.Button();
            this.button_Rename = new System.Windows.Forms.Button();
            this.button_Save = new System.Windows.Forms.Button();
            this.button_Load = new System.Windows.Forms.Button();
            this.touchScrollListBox_Jobs = new TubeControls.nqCustomListBox();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.button_ResetJob = new System.Windows.Forms.Button();
            this.button_MIS_Request = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_Job
            // 
            resources.ApplyResources(this.label_Job, "label_Job");
            this.label_Job.BackColor = System.Drawing.Color.Transparent;
            this.label_Job.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.label_Job.Name = "label_Job";
            // 
            // label_CurrentlyLoadedJobName
            // 
            resources.ApplyResources(this.label_CurrentlyLoadedJobName, "label_CurrentlyLoadedJobName");
            this.label_CurrentlyLoadedJobName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(90)))), ((int)(((byte)(90)))));
            this.label_CurrentlyLoadedJobName.Name = "label_CurrentlyLoadedJobName";
            // 
            // label_Filter
            // 
            resources.ApplyResources(this.label_Filter, "label_Filter");
            this.label_Filter.BackColor = System.Drawing.Color.Transparent;
            this.label_Filter.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.label_Filter.Name = "label_Filter";
            // 
            // textbox_CurrentJobNameFilter
            // 
            resources.ApplyResources(this.textbox_CurrentJobNameFilter, "textbox_CurrentJobNameFilter");
            this.textbox_CurrentJobNameFilter.BackColor = System.Drawing.Color.White;
            this.textbox_CurrentJobNameFilter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textbox_CurrentJobNameFilter.Cursor = System.Windows.Forms.Cursors.Hand;
            this.textbox_CurrentJobNameFilter.Name = "textbox_CurrentJobNameFilter";
            this.textbox_CurrentJobNameFilter.ReadOnly = true;
            this.textbox_CurrentJobNameFilter.Click += new System.EventHandler(this.textbox_CurrentJobNameFilter_Click);
            // 
            // label_NumberOfItems
            // 
            resources.ApplyResources(this.label_NumberOfItems, "label_NumberOfItems");
            this.label_NumberOfItems.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(90)))), ((int)(((byte)(90)))));
            this.label_NumberOfItems.Name = "label_NumberOfItems";
            // 
            // button_Delete
            // 
            resources.ApplyResources(this.button_Delete, "button_Delete");
            this.button_Delete.BackColor = System.Drawing.Color.Transparent;
            this.button_Delete.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_Delete.FlatAppearance.BorderSize = 0;
            this.button_Delete.Name = "button_Delete";
            this.button_Delete.UseVisualStyleBackColor = false;
            this.button_Delete.Click += new System.EventHandler(this.button_Delete_Click);
            // 
            // button_Rename
            // 
            resources.ApplyResources(this.button_Rename, "button_Rename");
            this.button_Rename.BackColor = System.Drawing.Color.Transparent;
            this.button_Rename.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_Rename.FlatAppearance.BorderSize = 0;
            this.button_Rename.Name = "button_Rename";
            this.button_Rename.UseVisualStyleBackColor = false;
            this.button_Rename.Click += new System.EventHandler(this.button_Rename_Click);
            // 
            // button_Save
            // 
            resources.ApplyResources(this.button_Save, "button_Save");
            this.button_Save.BackColor = System.Drawing.Color.Transparent;
            this.button_Save.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_Save.FlatAppearance.BorderSize = 0;
            this.button_Save.Name = "button_Save";
            this.button_Save.UseVisualStyleBackColor = false;
            this.button_Save.Click += new System.EventHandler(this.button_Save_Click);
            // 
            // button_Load
            // 
            resources.ApplyResources(this.button_Load, "button_Load");
            this.button_Load.BackColor = System.Drawing.Color.Transparent;
            this.button_Load.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_Load.FlatAppearance.BorderSize = 0;
            this.button_Load.Name = "button_Load";
            this.button_Load.UseVisualStyleBackColor = false;
            this.button_Load.Click += new System.EventHandler(this.button_Load_Click);
            // 
            // touchScrollListBox_Jobs
            // 
            resources.ApplyResources(this.touchScrollListBox_Jobs, "touchScrollListBox_Jobs");
            this.touchScrollListBox_Jobs.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.touchScrollListBox_Jobs.FormattingEnabled = true;
            this.touchScrollListBox_Jobs.HorizontalExtent = 0;
            this.touchScrollListBox_Jobs.IntegralHeight = true;
            this.touchScrollListBox_Jobs.ItemHeight = 13;
            this.touchScrollListBox_Jobs.Name = "touchScrollListBox_Jobs";
            this.touchScrollListBox_Jobs.SelectedIndex = -1;
            this.touchScrollListBox_Jobs.SelectedItem = null;
            this.touchScrollListBox_Jobs.TopIndex = 0;
            this.touchScrollListBox_Jobs.SelectedIndexChanged += new System.EventHandler(this.touchScrollListBox_Jobs_SelectedIndexChanged);
            // 
            // button_Cancel
            // 
            resources.ApplyResources(this.button_Cancel, "button_Cancel");
            this.button_Cancel.BackColor = System.Drawing.Color.Transparent;
            this.button_Cancel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_Cancel.FlatAppearance.BorderSize = 0;
            this.button_Cancel.Image = global::TubeForms.Properties.Resources.butCancel;
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.UseVisualStyleBackColor = false;
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // 
            // button_ResetJob
            // 
            resources.ApplyResources(this.button_ResetJob, "button_ResetJob");
            this.button_ResetJob.BackColor = System.Drawing.Color.Transparent;
            this.button_ResetJob.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_ResetJob.FlatAppearance.BorderSize = 0;
            this.button_ResetJob.Image = global::TubeForms.Properties.Resources.butRedo;
            this.button_ResetJob.Name = "button_ResetJob";
            this.button_ResetJob.UseVisualStyleBackColor = false;
            this.button_ResetJob.Click += new System.EventHandler(this.buttonResetJob_Click);
            // 
            // button_MIS_Request
            // 
            resources.ApplyResources(this.button_MIS_Request, "button_MIS_Request");
            this.button_MIS_Request.BackColor = System.Drawing.Color.Transparent;
            this.button_MIS_Request.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_MIS_Request.FlatAppearance.BorderSize = 0;
            this.button_MIS_Request.Image = global::TubeForms.Properties.Resources.butCerm;
            this.button_MIS_Request.Name = "button_MIS_Request";
            this.button_MIS_Request.UseVisualStyleBackColor = false;
            this.button_MIS_Request.Click += new System.EventHandler(this.button_MIS_Request_Click);
            // 
            // nqJobManagementWindow
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ControlBox = false;
            this.Controls.Add(this.button_MIS_Request);
            this.Controls.Add(this.button_ResetJob);
            this.Controls.Add(this.label_NumberOfItems);
            this.Controls.Add(this.touchScrollListBox_Jobs);
            this.Controls.Add(this.textbox_CurrentJobNameFilter);
            this.Controls.Add(this.label_Filter);
            this.Controls.Add(this.label_CurrentlyLoadedJobName);
            this.Controls.Add(this.label_Job);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_Delete);
            this.Controls.Add(this.button_Rename);
            this.Controls.Add(this.button_Save);
            this.Controls.Add(this.button_Load);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "nqJobManagementWindow";
            this.Activated += new System.EventHandler(nqJobManagementWindow_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.nqJobManagementWindow_FormClosing);
            this.VisibleChanged += new System.EventHandler(this.nqJobManagementWindow_VisibleChanged);
            this.Move += new System.EventHandler(this.nqJobManagementWindow_Move);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        /// <summary>
        /// Used by the failure paths of Rename and Delete.
        /// </summary>
        private static NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();
    }
}
