/*
 * Shows a window listing threads with their CPU usage and thread details, backed by the static
 * AuxiliaryFunctions.ThreadCpu. A 1200 ms timer writes overall load and idle figures into the
 * title and asks ThreadCpu to update its thread list. Rows are added, refreshed and removed only
 * through the three ThreadCpu events, which are subscribed on Load and detached on FormClosed.
 * Each row is keyed by the unmanaged thread id stored in its Tag. Clicking a column header sorts
 * the rows, treating two of the columns as numbers.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
#pragma warning disable 169
#pragma warning disable 649

namespace CpuUsageManaged
{
    public class ThreadUsageWindow : Form
    {
        private Timer Updater;
        private Panel panel1;
        private ListView ThreadList;
        private ColumnHeader colThreadID;
        private ColumnHeader colCpuUsage;
        private ColumnHeader colManagedThreadID;
        private ColumnHeader colThreadName;
        private ColumnHeader colPriority;
        private ColumnHeader colBackground;
        private ColumnHeader colThreadPool;
        private System.ComponentModel.IContainer components;
        private ColumnHeader colThreadState;
        private ColumnHeader colApartment;
        public ThreadUsageWindow()
        {
            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();

            AuxiliaryFunctions.ThreadCpu.Clear();
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if(components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Updater = new System.Windows.Forms.Timer(this.components);
            panel1 = new Panel();
            ThreadList = new ListView();
            colThreadID = new ColumnHeader();
            colManagedThreadID = new ColumnHeader();
            colThreadName = new ColumnHeader();
            colCpuUsage = new ColumnHeader();
            colPriority = new ColumnHeader();
            colBackground = new ColumnHeader();
            colThreadPool = new ColumnHeader();
            colThreadState = new ColumnHeader();
            colApartment = new ColumnHeader();
            panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // Updater
            // 
            Updater.Enabled = true;
            Updater.Interval = 1200;
            Updater.Tick += new System.EventHandler(this.Updater_Tick);
            // 
            // panel1
            // 
            panel1.BackColor = System.Drawing.Color.White;
            panel1.BorderStyle = BorderStyle.Fixed3D;
            panel1.Controls.Add(ThreadList);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new System.Drawing.Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(899, 366);
            panel1.TabIndex = 2;
            // 
            // ThreadList
            // 
            ThreadList.BorderStyle = BorderStyle.None;
            ThreadList.Columns.AddRange(new ColumnHeader[] { colThreadID, colManagedThreadID, colThreadName, colCpuUsage, colPriority, colBackground, colThreadPool, colThreadState, colApartment });
            ThreadList.Dock = DockStyle.Fill;
            ThreadList.FullRowSelect = true;
            ThreadList.HideSelection = false;
            ThreadList.Location = new System.Drawing.Point(0, 0);
            ThreadList.Name = "ThreadList";
            ThreadList.Size = new System.Drawing.Size(895, 362);
            ThreadList.TabIndex = 2;
            ThreadList.UseCompatibleStateImageBehavior = false;
            ThreadList.View = View.Details;
            ThreadList.ColumnClick += new ColumnClickEventHandler(ThreadList_ColumnClick);
            // 
            // colThreadID
            // 
            colThreadID.Text = "ThreadID";
            colThreadID.Width = 120;
            // 
            // colManagedThreadID
            // 
            colManagedThreadID.Text = "ManagedThreadID";
            colManagedThreadID.Width = 120;
            // 
            // colThreadName
            // 
            colThreadName.Text = "Name";
            colThreadName.Width = 120;
            // 
            // colCpuUsage
            // 
            colCpuUsage.Text = "Cpu";
            colCpuUsage.TextAlign = HorizontalAlignment.Right;
            colCpuUsage.Width = 90;
            // 
            // colPriority
            // 
            colPriority.Text = "Priority";
            // 
            // colBackground
            // 
            colBackground.Text = "IsBackgroundThread";
            // 
            // colThreadPool
            // 
            colThreadPool.Text = "IsPoolThread";
            // 
            // colThreadState
            // 
            colThreadState.Text = "ThreadState";
            // 
            // colApartment
            // 
            colApartment.Text = "ApartementState";
            // 
            // ThreadUsageWindow
            // 
            AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            ClientSize = new System.Drawing.Size(899, 366);
            this.Controls.Add(panel1);
            this.MinimumSize = new System.Drawing.Size(400, 376);
            this.Name = "ThreadUsageWindow";
            this.Text = "Cpu usage";
            this.FormClosed += new FormClosedEventHandler(ThreadUsageWindow_FormClosed);
            this.Load += new System.EventHandler(this.Example_Load);
            panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new ThreadUsageWindow());
        }

        private void Updater_Tick(object sender, System.EventArgs e)
        {
            double idle = AuxiliaryFunctions.ThreadCpu.IdleCpuUsage;
            // The third figure is derived rather than read: with idle at 72.5 the title shows
            // 27.50 as CPU usage.
            this.Text = string.Format("TubeScan Core Usage: {0:F}, CPU Idle: {1:F}, CPU Usage: {2:F}", AuxiliaryFunctions.ThreadCpu.OverallLoad, idle, 100 - idle);
            AuxiliaryFunctions.ThreadCpu.UpdateThreadList();
        }
        private void OnNewThread(AuxiliaryFunctions.ThreadInfo info)
        {
            // Every row is created here, so every Tag holds a uint; ThreadByID relies on this when
            // it unboxes the Tag.
            ListViewItem item = this.CreateItem(info.ID);
            this.FillListViewItem(item, info);
        }
        private void OnThreadUpdate(AuxiliaryFunctions.ThreadInfo info)
        {
            ListViewItem item = this.ThreadByID(info.ID);
            // Updates for an id with no row are ignored; no row is created for them.
            if (item == null)
                return;
            this.FillListViewItem(item, info);
        }
        private ListViewItem CreateItem(uint unmanagedId)
        {
            // The first column shows the id in decimal and hexadecimal, so 4660 becomes "4660
            // [1234]". The eight empty subitems give FillListViewItem the indices 1 to 8 to write
            // into.
            ListViewItem item = this.ThreadList.Items.Add(unmanagedId.ToString() + string.Format(" [{0:X}]", unmanagedId));
            item.Tag = unmanagedId;

            item.SubItems.Add(string.Empty);
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(string.Empty);
            item.SubItems.Add(string.Empty);
            return item;
        }
        private void FillListViewItem(ListViewItem item, AuxiliaryFunctions.ThreadInfo info)
        {
            // Subitem indices follow the column order set in InitializeComponent; index 3 is the
            // Cpu column, formatted with two decimals.
            item.SubItems[1].Text = info.ManagedID;
            item.SubItems[2].Text = info.Name;
            item.SubItems[3].Text = info.CpuUsage.ToString("F");
            item.SubItems[4].Text = info.Priority;
            item.SubItems[5].Text = info.IsBackground;
            item.SubItems[6].Text = info.IsThreadPoolThread;
            item.SubItems[7].Text = info.ThreadState;
            item.SubItems[8].Text = info.ApartmentState;
        }
        private void OnThreadClose(uint unmanagedId)
        {
            ListViewItem item = this.ThreadByID(unmanagedId);
            if (item == null)
                return;
            this.ThreadList.Items.Remove(item);
        }
        private ListViewItem ThreadByID(uint ID)
        {
            ID.ToString();
            // A linear scan over all rows, so each update or close costs time in proportion to the
            // number of rows.
            foreach (ListViewItem item in this.ThreadList.Items)
                if ((uint)item.Tag == ID)
                    return item;
            return null;
        }
        private void Example_Load(object sender, System.EventArgs e)
        {
            
            AuxiliaryFunctions.ThreadCpu.CallNewThread += new AuxiliaryFunctions.NewThreadEvent(OnNewThread);
            AuxiliaryFunctions.ThreadCpu.CallThreadUpdate += new AuxiliaryFunctions.ThreadUpdateEvent(OnThreadUpdate);
            AuxiliaryFunctions.ThreadCpu.CallThreadClose += new AuxiliaryFunctions.ThreadCloseEvent(OnThreadClose);
        }

        private void ThreadUsageWindow_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Removing with new delegate instances works, because delegates compare equal when
            // their target and method match.
            AuxiliaryFunctions.ThreadCpu.CallNewThread -= new AuxiliaryFunctions.NewThreadEvent(OnNewThread);
            AuxiliaryFunctions.ThreadCpu.CallThreadUpdate -= new AuxiliaryFunctions.ThreadUpdateEvent(OnThreadUpdate);
            AuxiliaryFunctions.ThreadCpu.CallThreadClose -= new AuxiliaryFunctions.ThreadCloseEvent(OnThreadClose);
        }

        private void ThreadList_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Determine if clicked column is already the column that is 
            // being sorted.
            if (ThreadList.ListViewItemSorter != null &&
                (ThreadList.ListViewItemSorter as ListViewItemComparer).Column == e.Column)
            {
                // Reverse the current sort direction for this column.

                ThreadList.ListViewItemSorter = new ListViewItemComparer(e.Column,
                    !(ThreadList.ListViewItemSorter as ListViewItemComparer).Ascending);
            }
            else
            {
                // Set the column number that is to be sorted; default to ascending.
                ThreadList.ListViewItemSorter = new ListViewItemComparer(e.Column, true);
            }
        }

        // Implements the manual sorting of items by columns.
        private class ListViewItemComparer : System.Collections.IComparer
        {
            /// <summary>
            /// 1 means ascending and -1 descending; Compare multiplies its result by this value.
            /// </summary>
            private int m_Ascending = 1;
            private int col;
            public bool Ascending
            {
                get { return m_Ascending > 0; }
            }
            public int Column
            {
                get { return col; }
            }
            public ListViewItemComparer()
            {
                col = 0;
            }

            public ListViewItemComparer(int column, bool ascending)
            {
                if (!ascending)
                    m_Ascending = -1;
                col = column;
            }
            public int Compare(object x, object y)
            {
                try
                {
                    string xText = ((ListViewItem)x).SubItems[col].Text;
                    string yText = ((ListViewItem)y).SubItems[col].Text;

                    // Columns 1 and 3, ManagedThreadID and Cpu, compare as numbers, with blank
                    // text counted as 0. Example: "12.5" against "3" ascending gives 9.5, so the
                    // result is 1, whereas plain text order would put "12.5" first. If either text
                    // fails to parse, the string comparison below is used.
                    if (col == 3 || col == 1)
                    {
                        if (string.IsNullOrWhiteSpace(xText)) xText = "0";
                        if (string.IsNullOrWhiteSpace(yText)) yText = "0";
                        double xDouble;
                        double yDouble;
                        if (double.TryParse(xText, out xDouble) && double.TryParse(yText, out yDouble))
                        {
                            double result = (xDouble - yDouble) * m_Ascending;
                            if (result < 0) return -1;
                            if (result > 0) return 1;
                            return 0;
                        }
                    }

                    return m_Ascending * string.Compare(xText, yText);
                }
                catch
                {
                    // Any exception during a comparison treats the two items as equal instead of
                    // stopping the sort.
                    return 0;
                }
            }
        }
    }
}
