/*
 * Debug user control that shows diagnostic feeds and toggles shared production flags. Debug*
 * methods may be called from any thread: they marshal onto the UI thread with a synchronous
 * Invoke, then append lines to multiline text boxes or recolour indicator panels. Most output is
 * gated on the control being Visible and on the Start/Stop toggle being in its running state.
 * Check boxes, the track bar and the buttons write straight through to tsProductionData.Instance
 * or the DefectView settings object; the page buttons also flip a flag, relabel themselves and
 * raise a toggle event through SystemProvider.
 */
using System;
using System.Windows.Forms;
using Brilato.Core;
using JalbeNix.ServiceRegistry;
using TubeContracts.Configuration;
using JalbeNix.ServiceRegistry.ServiceContracts;

namespace TubeForms
{
    public partial class nqUCDebug : UserControl
    {
        /// <summary>
        /// Last line value seen by either line-diff method, which share it; a new value below it
        /// counts as a wrap and flips the blink panel colour.
        /// </summary>
        private long mLastProducerLine = 0;
        /// <summary>
        /// Shared counter bumped by the registration, AP-diff and event-time-span calls even when
        /// nothing is shown, so the printed number counts all calls, not displayed lines.
        /// </summary>
        private long regCounter = 0;
        /// <summary>
        /// Once a log box has more lines than this, it is cleared entirely before the next append
        /// rather than trimmed.
        /// </summary>
        private int maxEntries = 600;
        /// <summary>
        /// Current blink colour, alternating Blue and Red on each detected wrap.
        /// </summary>
        private System.Drawing.Color mLastColor = System.Drawing.Color.Blue;
        /// <summary>
        /// Highest inspection count shown so far; starting at -1 lets a first count of 0 pass the
        /// "greater than" test.
        /// </summary>
        private int mMaxInspPerEvent = -1;
        /// <summary>
        /// Resolved once when the control is created; the "as" cast gives null if the registered
        /// entry is of another type.
        /// </summary>
        private DefectViewSettings m_DefectViewSettings = ServiceExtensions.Settings[SettingsType.DefectView] as DefectViewSettings;
        /// <summary>
        /// Bounds used by GetValidatedInteger on each per-camera skip box.
        /// </summary>
        private const int minSkip = 1;

        private const int maxSkip = 10;

        public nqUCDebug()
        {
            // Controls keep their designer defaults until ReloadData is called.
            InitializeComponent();
            
        }

        /// <summary>
        /// Each assignment fires the matching CheckedChanged or ValueChanged handler, which writes
        /// the same value back to its source. A SimulationXOffset outside the track bar's -50..50
        /// range makes the Value setter throw.
        /// </summary>
        public void ReloadData()
        {
            nqCheckBox_ShowLiveImage.Checked = tsProductionData.Instance.ShowLiveImages;
            nqCheckBox_ShowFullHeightLive.Checked = m_DefectViewSettings.ShowFullHeight;
            nqCheckBox_RaiseNewTraversingCameraImageEvent.Checked = tsProductionData.Instance.RaiseNewTraversingCameraImageEvent;
            nqCheckBox_DisableLiveImageLayout.Checked = tsProductionData.Instance.DisableLiveImageLayout;
            trackbarSimulationXOffset.Value = tsProductionData.Instance.SimulationXOffset;
        }

        /// <summary>
        /// Swaps the word Show/Hide in the current text, e.g. "Show Debug buttons" becomes "Hide
        /// Debug buttons" when the flag is true. These togglers run only from click handlers, so
        /// the first label is the designer's "Show..." whatever the flag holds.
        /// </summary>
        private void SetupDebugButtonsToggler()
        {
            string buttonText = butShowDebugButtons.Text;
            if (tsProductionData.Instance.ShowDebugButtons)
            {
                buttonText = buttonText.Replace("Show", "Hide");
            }
            else
            {
                buttonText = buttonText.Replace("Hide", "Show");
            }
            butShowDebugButtons.Text = buttonText;
        }

        /// <summary>
        /// Same Show/Hide swap, driven by ShowTCDebugPage.
        /// </summary>
        private void SetupTCDebugPageToggler()
        {
            string buttonText = btnShowTCDebugPage.Text;
            if (tsProductionData.Instance.ShowTCDebugPage)
            {
                buttonText = buttonText.Replace("Show", "Hide");
            }
            else
            {
                buttonText = buttonText.Replace("Hide", "Show");
            }
            btnShowTCDebugPage.Text = buttonText;
        }

        /// <summary>
        /// Same Show/Hide swap, driven by ShowWorkflowDebugPage.
        /// </summary>
        private void SetupWorkflowDebugPageToggler()
        {
            string buttonText = btnShowWorkflowDebugPage.Text;
            if (tsProductionData.Instance.ShowWorkflowDebugPage)
            {
                buttonText = buttonText.Replace("Show", "Hide");
            }
            else
            {
                buttonText = buttonText.Replace("Hide", "Show");
            }
            btnShowWorkflowDebugPage.Text = buttonText;
        }

        /// <summary>
        /// Same Show/Hide swap, driven by ShowDMDebugPage.
        /// </summary>
        private void SetupDMDebugPageToggler()
        {
            string buttonText = btnShowDMDebugPage.Text;
            if (tsProductionData.Instance.ShowDMDebugPage)
            {
                buttonText = buttonText.Replace("Show", "Hide");
            }
            else
            {
                buttonText = buttonText.Replace("Hide", "Show");
            }
            btnShowDMDebugPage.Text = buttonText;
        }

        /// <summary>
        /// Same Show/Hide swap, driven by ShowFilmRecorderPage.
        /// </summary>
        private void SetupShowRecorderPageToggler()
        {
            string buttonText = btnShowRecorderPage.Text;
            if (tsProductionData.Instance.ShowFilmRecorderPage)
            {
                buttonText = buttonText.Replace("Show", "Hide");
            }
            else
            {
                buttonText = buttonText.Replace("Hide", "Show");
            }
            btnShowRecorderPage.Text = buttonText;
        }

        /// <summary>
        /// True means paused: the button offers "Start" and gated Debug* output is suppressed. The
        /// setter touches the button only when the value actually changes.
        /// </summary>
        private bool ShowStopper
        {
            get
            {
                return m_ShowStopper;
            }
            set
            {
                if (value != m_ShowStopper)
                {
                    m_ShowStopper = value;
                    btnStopStart.Text = m_ShowStopper ? "Start" : "Stop";
                }
            }
        }
        /// <summary>
        /// Starts true to match the designer's "Start" text, so output stays paused until the first
        /// click.
        /// </summary>
        private bool m_ShowStopper = true;

        public void DebugInspPerEvent(int aNumber)
        {
            // The second condition lets a new high count through even while hidden or paused, so
            // the high-water mark never misses a peak.
            if ((Visible && !ShowStopper) || mMaxInspPerEvent < aNumber)
            {
                if (InvokeRequired)
                {
                    // The re-entrant call on the UI thread re-checks the gate before doing any
                    // work.
                    Invoke(new Action(() =>
                    {
                        DebugInspPerEvent(aNumber);
                    }));
                    return;
                }
                // Guards against a call that arrives after the control has been torn down.
                if (IsDisposed) { return; }
                if (mMaxInspPerEvent < aNumber)
                {
                    lblInspCount.Text = aNumber.ToString();
                    mMaxInspPerEvent = aNumber;
                    // Colour by count: 0 gray, 1 yellow, 2 blue, 3 or more red. For counts 0, 2, 1
                    // the panel goes gray, then blue, and the 1 is ignored because it is not above
                    // 2.
                    switch (aNumber)
                    {
                        case 0:
                            pnlInspCount.BackColor = System.Drawing.Color.Gray;
                            return;
                        case 1:
                            pnlInspCount.BackColor = System.Drawing.Color.Yellow;
                            return;
                        case 2:
                            pnlInspCount.BackColor = System.Drawing.Color.Blue;
                            return;
                        default:
                            pnlInspCount.BackColor = System.Drawing.Color.Red;
                            return;
                    }
                }
            }
        }
        /// <summary>
        /// Yellow when aUseShadow is true, blue otherwise; only while visible and running.
        /// </summary>
        public void DebugShadowEvent(bool aUseShadow)
        {
            if (Visible && !ShowStopper)
            {
                if (InvokeRequired)
                {
                    Invoke(new Action(() =>
                    {
                        DebugShadowEvent(aUseShadow);
                    }));
                    return;
                }
                if (IsDisposed) { return; }
                
                if (aUseShadow)
                {
                    pnlShadowControl.BackColor = System.Drawing.Color.Yellow;
                }
                else
                {
                    pnlShadowControl.BackColor = System.Drawing.Color.Blue;
                }
            }
        }

        /// <summary>
        /// Combines a gated distance log with an ungated wrap blinker.
        /// </summary>
        public void dep_DebugLineDiff(int aProducerLine, int aConsumerLine, int aMaxLines)
        {
            if (Visible && !ShowStopper)
            {
                if (InvokeRequired)
                {
                    Invoke(new Action(() =>
                        {
                            dep_DebugLineDiff(aProducerLine, aConsumerLine, aMaxLines);
                        }));
                    return;
                }
                if (IsDisposed) { return; }
                int Diff = aProducerLine - aConsumerLine;
                // Wraps the difference into a ring of aMaxLines, e.g. producer 5, consumer 995,
                // max 1000 gives -990 + 1000 = 10.
                if (Diff < 0) { Diff += aMaxLines; }
                if (tbxBestMatch.Lines.Length > maxEntries)
                { 
                    tbxBestMatch.Clear();
                }
                tbxBestMatch.AppendText(String.Format("Addrdiff: {0}\r\n", Diff));
            }
            // Wrap detection runs whether or not the control is visible or running.
            if (aProducerLine < mLastProducerLine)
            {
                // Off the UI thread, whichever block is reached first marshals the whole call and
                // returns, so mLastProducerLine is updated once, by the UI-thread pass.
                if (InvokeRequired)
                {
                    Invoke(new Action(() =>
                    {
                        dep_DebugLineDiff(aProducerLine, aConsumerLine, aMaxLines);
                    }));
                    return;
                }
                if (IsDisposed) { return; }
                if (mLastColor == System.Drawing.Color.Blue)
                {
                    mLastColor = System.Drawing.Color.Red;
                }
                else
                {
                    mLastColor = System.Drawing.Color.Blue;
                }
                pnlBlink.BackColor = mLastColor;
            }
            // Stored on every call so the next call compares against this one.
            mLastProducerLine = aProducerLine;
        }

        /// <summary>
        /// Only the wrap blinker produces output; the first block just moves the call onto the UI
        /// thread when visible and running.
        /// </summary>
        public void DebugLineDiff(long aTopLine, int aMaxLines)
        {
            if (Visible && !ShowStopper)
            {
                if (InvokeRequired)
                {
                    Invoke(new Action(() =>
                    {
                        DebugLineDiff(aTopLine, aMaxLines);
                    }));
                    return;
                }
                if (IsDisposed) { return; }
            }
            // A top line lower than the previous one counts as a wrap, e.g. 998 followed by 3
            // flips the colour.
            if (aTopLine < mLastProducerLine)
            {
                if (InvokeRequired)
                {
                    Invoke(new Action(() =>
                    {
                        DebugLineDiff(aTopLine, aMaxLines);
                    }));
                    return;
                }
                if (IsDisposed) { return; }
                if (mLastColor == System.Drawing.Color.Blue)
                {
                    mLastColor = System.Drawing.Color.Red;
                }
                else
                {
                    mLastColor = System.Drawing.Color.Blue;
                }
                pnlBlink.BackColor = mLastColor;
            }
            mLastProducerLine = aTopLine;
        }
        public void DebugRegistration(int aX,int aY)
        {
            // The non-short-circuit & also evaluates ShowStopper; for two bools the result equals
            // &&.
            if (Visible & !ShowStopper)
            {
                if (InvokeRequired)
                {
                    Invoke(new Action(() =>
                    {
                        DebugRegistration(aX,aY);
                    }));
                    return;
                }
                if (IsDisposed) { return; }
                if (tbxRegistration.Lines.Length > maxEntries)
                { 
                      tbxRegistration.Clear();
                }
                // Prints the counter before it is incremented below.
                tbxRegistration.AppendText(String.Format("RC: {0} X: {1} Y: {2}\r\n",regCounter,aX,aY));
            }
            // When the call was marshalled, the outer call returned early, so each logical call
            // increments exactly once.
            regCounter++;
        }        
        /// <summary>
        /// Writes into the same box and bumps the same counter as DebugRegistration, so the two
        /// feeds interleave.
        /// </summary>
        public void DebugAPDiff(long aAPDiff)
        {
            if (Visible & !ShowStopper)
            {
                if (InvokeRequired)
                {
                    Invoke(new Action(() =>
                    {
                        DebugAPDiff(aAPDiff);
                    }));
                    return;
                }
                if (IsDisposed) { return; }
                if (tbxRegistration.Lines.Length > maxEntries)
                { 
                      tbxRegistration.Clear();
                }
                tbxRegistration.AppendText(String.Format("count: {0} APDiff: {1}\r\n",regCounter,aAPDiff));
            }
            regCounter++;
        }

        /// <summary>
        /// Logs milliseconds into the third box and also bumps the shared counter, although it does
        /// not print it.
        /// </summary>
        public void DebugEventTimeSpan(int aMilliseconds)
        {
            if (Visible & !ShowStopper)
            {
                if (InvokeRequired)
                {
                    Invoke(new Action(() =>
                    {
                        DebugEventTimeSpan(aMilliseconds);
                    }));
                    return;
                }
                if (IsDisposed) { return; }
                if (tbxEventTimeSpan.Lines.Length > maxEntries)
                { 
                      tbxEventTimeSpan.Clear();
                }
                tbxEventTimeSpan.AppendText(String.Format("TS: {0}\r\n", aMilliseconds));
            }
            regCounter++;
        }

        private void btnStopStart_Click(object sender, EventArgs e)
        {
            // Flips between paused and running; the setter relabels the button.
            ShowStopper = !ShowStopper;
        }

        private void nqCheckBox_ShowLiveImage_CheckedChanged(object sender, EventArgs e)
        {
            // If the sender is not a CheckBox, nothing is written.
            var checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                tsProductionData.Instance.ShowLiveImages = checkBox.Checked;
            }
        }

        private void btnShowDebugButtons_Click(object sender, EventArgs e)
        {
            // Unlike the page buttons, this raises no event; only the shared flag and the label
            // change.
            tsProductionData.Instance.ShowDebugButtons = !tsProductionData.Instance.ShowDebugButtons;
            SetupDebugButtonsToggler();
        }
        
        private void btnShowTCDebugPage_Click(object sender, EventArgs e)
        {
            // Order matters: flip the flag, relabel, then raise with the stored value so listeners
            // see what was saved.
            tsProductionData.Instance.ShowTCDebugPage = !tsProductionData.Instance.ShowTCDebugPage;
            SetupTCDebugPageToggler();
            SystemProvider.Instance.RaiseToggleTCDebugPage(tsProductionData.Instance.ShowTCDebugPage);
        }

        private void btnShowWorkflowDebugPage_Click(object sender, EventArgs e)
        {
            tsProductionData.Instance.ShowWorkflowDebugPage = !tsProductionData.Instance.ShowWorkflowDebugPage;
            SetupWorkflowDebugPageToggler();
            SystemProvider.Instance.RaiseToggleWorkflowDebugPage(tsProductionData.Instance.ShowWorkflowDebugPage);
        }

        private void btnShowDMDebugPage_Click(object sender, EventArgs e)
        {
            tsProductionData.Instance.ShowDMDebugPage = !tsProductionData.Instance.ShowDMDebugPage;
            SetupDMDebugPageToggler();
            SystemProvider.Instance.RaiseToggleDMDebugPage(tsProductionData.Instance.ShowDMDebugPage);
        }

        /// <summary>
        /// Fires on user drags and on programmatic sets from ReloadData or the CE button.
        /// </summary>
        private void trackbarSimulationXOffset_ValueChanged(object sender, EventArgs e)
        {
            var trackBar = sender as TrackBar;
            if (trackBar != null)
            {
                tsProductionData.Instance.SimulationXOffset = trackBar.Value;
            }
        }

        private void btnClearSimulationXOffset_Click(object sender, EventArgs e)
        {
            // Setting 0 fires ValueChanged, which stores 0 in the shared state.
            trackbarSimulationXOffset.Value = 0;
        }
        
        private void btnShowRecorderPage_Click(object sender, EventArgs e)
        {
            tsProductionData.Instance.ShowFilmRecorderPage = !tsProductionData.Instance.ShowFilmRecorderPage;
            SetupShowRecorderPageToggler();
            SystemProvider.Instance.RaiseToggleFilmRecorderPage(tsProductionData.Instance.ShowFilmRecorderPage);
        }

        /// <summary>
        /// Clamps the text to aMin..aMax and writes any corrected value back into the box, e.g.
        /// "abc" or "0" become 1, "25" becomes 10, and "7" stays 7.
        /// </summary>
        private int GetValidatedInteger(TextBox aTextBox, int aMin, int aMax)
        {
            int value;
            if (!int.TryParse(aTextBox.Text, out value) ||
                value < aMin)
            {
                value = aMin;
                aTextBox.Text = value.ToString();
            }
            else if (value > aMax)
            {
                value = aMax;
                aTextBox.Text = value.ToString();
            }

            return value;
        }
        private void btnSkipStripes_Click(object sender, EventArgs e)
        {
            int skip1 = GetValidatedInteger(tbxSkipStripesCam1, minSkip, maxSkip);
            int skip2 = GetValidatedInteger(tbxSkipStripesCam2, minSkip, maxSkip);
            int skip3 = GetValidatedInteger(tbxSkipStripesCam3, minSkip, maxSkip);
            int skip4 = GetValidatedInteger(tbxSkipStripesCam4, minSkip, maxSkip);

            // Always sends four values in camera order 1 to 4, through the static method rather
            // than Instance.
            tsProductionData.RaiseSetSkipStripe(new int[]{skip1, skip2, skip3, skip4});
        }

        private void nqCheckBox_ShowFullHeightLive_CheckedChanged(object sender, EventArgs e)
        {
            // Writes to the settings object captured when the control was created.
            m_DefectViewSettings.ShowFullHeight = nqCheckBox_ShowFullHeightLive.Checked;
        }

        private void nqCheckBox_RaiseNewTraversingCameraImageEvent_CheckedChanged(object sender, EventArgs e)
        {
            tsProductionData.Instance.RaiseNewTraversingCameraImageEvent = nqCheckBox_RaiseNewTraversingCameraImageEvent.Checked;
        }

        private void nqCheckBox_DisableLiveImageLayout_CheckedChanged(object sender, EventArgs e)
        {
            tsProductionData.Instance.DisableLiveImageLayout = nqCheckBox_DisableLiveImageLayout.Checked;
        }
    }
}
