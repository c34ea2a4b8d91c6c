/*
 * Shows the entries of an error queue as signed distances between each entry and the camera
 * target, then opens the window. ShowQueue rebuilds the list every time it is called. It selects
 * the entry nearest zero and scrolls so that entry is near the middle of the list, or hides the
 * window if the queue is empty. Selecting a row raises EvtPositionSelected. Clicking the count
 * button raises the clear event and then empties both the queue and the list. A user close only
 * hides the window, so later ShowQueue calls reuse the same instance.
 */
using Brilato.Core;
using Brilato.Core.SystemQueues;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TubeControls;
using System.Runtime;
using System.Runtime.CompilerServices;
using AuxiliaryFunctions;

namespace TubeForms
{
    public partial class nqDefectQueueWindow : TubeForms.nqForm
    {

        /// <summary>
        /// Queue passed in by the constructor; the count button's Clear empties this same object.
        /// </summary>
        Brilato.Core.SystemQueues.nqErrorQueue errorQueue;

        public nqDefectQueueWindow(Brilato.Core.SystemQueues.nqErrorQueue aErrorQueue)
        {
            errorQueue = aErrorQueue;
            InitializeComponent();
            btnCancelClose.Visible = false;

            listBox_DefectQueue.Font = TubeControls.nqVisualConst.OpenFont;
            listBox_DefectQueue.BorderStyle = BorderStyle.FixedSingle;
            FormClosing += new FormClosingEventHandler(nqDefectQueueWindow_FormClosing);
        }

        private int listBox_DefectQueue_VisibleItems
        {
            get
            {
                // Integer division counts whole rows only; a 230-pixel-high list with 46-pixel
                // items gives 5.
                return listBox_DefectQueue.Height / listBox_DefectQueue.ItemHeight;
            }
        }

        [TargetedPatchingOptOut("Performance critical to inline this type of method across NGen image boundaries")]
        public object MethInvoke(Delegate method)
        {
            return GD.MethInvoke(this, method);
        }

        public void ShowQueue(long aCurrentCameraPosition)
        {
            errorQueue.EnsureMaxDistance(aCurrentCameraPosition);
            listBox_DefectQueue.Items.Clear();

            // An empty queue hides the window and leaves the count button showing its previous
            // text.
            if (errorQueue.Count() <= 0)
            {
                Hide();
                return;
            }

            double distanceTo0;
            int distanceTo0Index = -1;
            distanceTo0 = double.MaxValue;
            int position = 0;
            foreach (Brilato.Core.SystemQueues.nqErrorEntry item in errorQueue)
            {
                // Converts a line offset into metres, for example (5000 - 4000 + 200) lines × 0.5
                // mm per line / 1000 = 0.6 m.
                double distance_m = ((item.value - GD.Statistic.AccumulatedLines[0] + GD.Settings.CurrentCameraToTarget_lines) * GD.Settings.CameraResolution_mm) / 1000;
                // The strict comparison means that when two entries are equally close, the earlier
                // one stays selected.
                if (distanceTo0 > Math.Abs(distance_m))
                {
                    distanceTo0 = Math.Abs(distance_m);
                    distanceTo0Index = position;
                }
                position++;

                string lb_text;
                if (Brilato.Core.GD.SystemSettings.bMetric)
                {
                    // The section format forces a sign: 0.6 shows as "+0.60 m", -1.234 as "-1.23
                    // m", and exactly zero as "0.00 m".
                    lb_text = distance_m.ToString("+0.00;-0.00;0.00") + " m";
                }
                else
                {
                    lb_text = GetFeetAndInchStringFromLenghInMeter(distance_m);
                }
                nqLbErrorEntry lbError = new nqLbErrorEntry(lb_text, item);

                listBox_DefectQueue.Items.Add(lbError);
            }

            if (distanceTo0Index >= 0)
            {
                listBox_DefectQueue.SelectedIndices.Add(distanceTo0Index);
                listBox_DefectQueue.Select();
                // Puts the selection mid-view: with index 10 and 5 visible rows, TopIndex becomes
                // 8; Math.Max stops it going below 0 near the top.
                listBox_DefectQueue.TopIndex = Math.Max(0, listBox_DefectQueue.SelectedIndex - listBox_DefectQueue_VisibleItems / 2);
            }

            button_NumberOfDefects.Text = errorQueue.Count().ToString();

            BringToFront();
            TopMost = true;

            Show();
        }
        public void ClearErrorQueue()
        {
            errorQueue.Clear();
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        private new void Show()
        {
            base.Show();
        }
        private string GetFeetAndInchStringFromLenghInMeter(double length_m)
        {
            double length_ft = AuxiliaryFunctions.Convert.Length.From_m_To_ft(length_m);
            // The sign is handled separately, so feet and inches are computed from the absolute
            // value and both are truncated toward zero.
            double fractional_ft = Math.Abs(length_ft);
            int fullft = (int)fractional_ft;
            // For -1 m: about 3.28 ft, giving 3 whole feet, and 0.28 ft ≈ 3.37 in, which truncates
            // to 3, producing -3'3".
            int inch = (int)AuxiliaryFunctions.Convert.Length.From_ft_To_inch(fractional_ft - fullft);
            string signum = length_m >= 0 ? "+" : "-";
            return signum + fullft.ToString() + "'" + inch.ToString() + "\"";
        }

        public event EventHandler ClearDefectAndRewinderControlQueuesEvent;

        /// <summary>
        /// Starts with an empty handler, so the null check below passes even when no subscriber was
        /// added.
        /// </summary>
        public event Action<nqErrorEntry, bool, bool> EvtPositionSelected = (a, b, c) => { };
        private void listBox_DefectQueue_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listBox_DefectQueue.SelectedItems.Count > 0 && listBox_DefectQueue.SelectedIndex >= 0)
            {
                nqLbErrorEntry item = (nqLbErrorEntry)listBox_DefectQueue.SelectedItems[0];
                nqErrorEntry error = item.Error;
                if (EvtPositionSelected != null)
                {
                    EvtPositionSelected(error, false, false);
                }
            }
        }

        private void button_NumberOfDefects_Click(object sender, EventArgs e)
        {
            if (ClearDefectAndRewinderControlQueuesEvent != null)
            {
                // Handlers run before ClearErrorQueue, so they still see the entries in the queue;
                // they receive null instead of EventArgs.
                ClearDefectAndRewinderControlQueuesEvent(this, null);
            }
            ClearErrorQueue();
            listBox_DefectQueue.Items.Clear();
            button_NumberOfDefects.Text = "0";
        }

        void nqDefectQueueWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                // Only user closes are cancelled and turned into Hide; closes for any other reason
                // go ahead.
                e.Cancel = true;
                Hide();
            }
        }
    }

    /// <summary>
    /// Pairs the formatted distance with its queue entry; the list box shows ToString, and the
    /// selection handler reads Error back.
    /// </summary>
    public struct nqLbErrorEntry
    {
        private string _Text;
        private Brilato.Core.SystemQueues.nqErrorEntry _Error;

        public nqLbErrorEntry(string aText, Brilato.Core.SystemQueues.nqErrorEntry aError)
        {
            _Text = aText;
            _Error = aError;
        }
        public override string ToString()
        {
            return _Text;
        }
        public nqErrorEntry Error
        {
            get
            {
                return _Error;
            }
        }

    }
}
