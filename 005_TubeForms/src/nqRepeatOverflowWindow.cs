/*
 * Shows a top-most notice window that can reset, return or create a PDF report; each button acts
 * and then closes the window. The int constructor sets the auto-reset mode. A value of -1 means no
 * timer. A value of 0 keeps the window hidden while its timer runs. A positive value shows a
 * countdown. Every 500 ms the timer compares the time elapsed since OnShown against the limit and,
 * once it runs out, takes the same path as the Reset button. Reset is handed to the ResetEvent
 * delegate and report creation to CreateAndShowPdfReportEvent.
 */
using System;
using System.Windows.Forms;
using TubeContracts;
using TubeContracts.Configuration;
using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.ServiceRegistry;
using Brilato.Core;

namespace TubeForms
{
    public partial class nqRepeatOverflowWindow : Form
    {
        public event Action CreateAndShowPdfReportEvent;

        public delegate bool ResetEventDelegate(bool stateChangeRequested, bool askForConfirmation);
        public ResetEventDelegate ResetEvent;
        private int timeToReset_sec;
        private DateTime shownTime;
        /// <summary>
        /// The settings registry lookup uses an as-cast, so this field is null when the entry is
        /// not an IRollCounterSettings.
        /// </summary>
        private IRollCounterSettings m_RollCounterSettings = ServiceExtensions.Settings[SettingsType.RollCounter] as IRollCounterSettings;

        public nqRepeatOverflowWindow()
        {
            timeToReset_sec = -1;
            InitializeComponent();
        }



        public nqRepeatOverflowWindow(int aTimeToReset_sec)
        {
            timeToReset_sec = aTimeToReset_sec;
            InitializeComponent();
            // Zero still starts the timer but leaves the countdown labels hidden. Only a positive
            // value shows the remaining seconds.
            if (timeToReset_sec >= 0)
            {
                if (timeToReset_sec > 0)
                {
                    label_Autoreset.Visible = label_AutoresetTime.Visible = true;
                    label_AutoresetTime.Text = timeToReset_sec.ToString();
                }
                timer_Autoreset.Tick += Timer_Autoreset_Tick;
                timer_Autoreset.Enabled = true;
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            // With a zero time limit every attempt to show the window is turned back into hidden,
            // so the reset happens without the window appearing.
            if (timeToReset_sec == 0)
            {
                Visible = false;
                return;
            }
            base.OnVisibleChanged(e);
        }

        private void Timer_Autoreset_Tick(object sender, EventArgs e)
        {
            // Whole seconds are counted from shownTime. For a limit of 10, at 10.6 s the label
            // reads 0. At 11.0 s it reads -1 and the reset fires.
            int seconds = (int)(DateTime.Now - shownTime).TotalSeconds;
            int secondsRemaining =  timeToReset_sec - seconds;
            label_AutoresetTime.Text = secondsRemaining.ToString();
            if (secondsRemaining < 0)
            {
                butReset_Click(this, null);
            }
        }

        private void nqHandleRepeatOverflowWindow_Load(object sender, EventArgs e)
        {
            // The report button is shown only when the license service reports the PDF report
            // feature as enabled.
            button_CreateReport.Visible = (ServiceExtensions.Services[ServiceType.LicenseService] as ILicenseService).IsLicenseFeatureEnabled(Licenses.nqPdfReport);
            TopMost = true;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The countdown starts when the window is first displayed, not when it is constructed.
            shownTime = DateTime.Now;
        }

        private void butReset_Click(object sender, EventArgs e)
        {
            if (ResetEvent != null)
            {
                // The window is disabled while the delegate runs and enabled again only when the
                // delegate returns false. It closes afterwards either way, and also closes without
                // a reset when no delegate is attached.
                Enabled = false;
                if (!ResetEvent(false, false))
                {
                    Enabled = true;
                }
            }
            Close();
        }

        private void butRetMain_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void button_CreateReport_Click(object sender, EventArgs e)
        {
            if (CreateAndShowPdfReportEvent != null)
            {
                CreateAndShowPdfReportEvent();
            }
            Close();
        }
        
        private void nqNumericTextBox_FinalCount_ValueChanged(object sender, object value, out object acceptedValue)
        {
            // The incoming value is cast to int. The accepted value is read back from the settings
            // object, so the caller gets whatever that object stores after the assignment.
            m_RollCounterSettings.TotalRepeatCountStop = (int)value;
            acceptedValue = m_RollCounterSettings.TotalRepeatCountStop;
        }
        
    }

}
