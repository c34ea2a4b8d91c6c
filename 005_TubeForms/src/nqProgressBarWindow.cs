/*
 * Shows a progress bar with a message. Callers set Value, which only records the number and marks
 * it as changed. A WinForms timer, running only while the form is visible, copies the pending
 * value to the bar on the UI thread. When HideWhenFinished is set and the bar reaches Maximum, the
 * bar is reset and DialogResult becomes OK. Reset marshals itself onto the UI thread.
 */
using System;
using System.Windows.Forms;
using AuxiliaryFunctions;
using JalbeNix.ServiceRegistry;
using TubeSystem;

namespace TubeForms
{
    public partial class nqProgressBarWindow : nqForm
    {
        public bool HideWhenFinished { get; set; }
        /// <summary>
        /// Setting the same value again does nothing, so the next tick has nothing to update. The
        /// value has to stay within the bar's Minimum to Maximum, 0 to 100 by default, or the
        /// assignment in the tick will throw.
        /// </summary>
        public int Value 
        { 
            get { return this.value; } 
            set
            {
                if (this.value == value)
                {
                    return;
                }
                this.value = value;
                this.valueChanged = true;
            }
        }
        private bool valueChanged;
        private int value;

        public nqProgressBarWindow(string message)
        {
            InitializeComponent();
            this.Text = "TubeScan " + nqTubeScanVersion.TubeScanVersion;
            labelMessage.Text = message;

            ShowCancelButtonOnly();

        }


        public void Reset()
        {
            // When called from another thread, the work is re-run through Invoke. If the form has
            // already been disposed, the call is dropped quietly.
            if (InvokeRequired)
            {
                try
                {
                    Invoke((Action)(() =>
                    {
                        Reset();
                    }));
                }
                catch (ObjectDisposedException)
                {
                    return;
                }                
            }
            else
            {
                value = progressBar1.Minimum;
                progressBar1.Value = progressBar1.Minimum;
            }
        }

        private void timerUpdate_Tick(object sender, EventArgs e)
        {
            if (!valueChanged)
            {
                return;
            }
            valueChanged = false;
            progressBar1.Value = value;
            ApplyHideWhenFinished();
        }

        private void nqProgressBarWindow_VisibleChanged(object sender, EventArgs e)
        {
            // The timer runs only while the form is visible. A value set while hidden stays
            // pending until the form is shown again.
            timerUpdate.Enabled = Visible;
            if (!Visible)
            {
                return;
            }
            ApplyHideWhenFinished();
        }

        /// <summary>
        /// Setting DialogResult to OK ends a form shown with ShowDialog. The bar is returned to
        /// Minimum first, so the next showing starts empty.
        /// </summary>
        private void ApplyHideWhenFinished()
        {
            if (!HideWhenFinished ||progressBar1.Value != progressBar1.Maximum)
            {
                return;               
            }

            value = progressBar1.Minimum;
            progressBar1.Value = progressBar1.Minimum;
            DialogResult = DialogResult.OK;
        }
    }
}
