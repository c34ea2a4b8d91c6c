using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using TubeHardware;

namespace TubeScan
{
    /// <summary>
    /// Lists the error counters of one camera group (stripe cameras or traversing camera) of the
    /// running camera thread, read anew each time the window is shown.
    /// </summary>
    public class nqCameraErrorsForm : Form
    {
        private readonly Func<tsCameraErrorCounters> counters;
        private readonly ListBox list = new ListBox { Dock = DockStyle.Fill };

        public nqCameraErrorsForm(string title, Func<tsCameraErrorCounters> counters)
        {
            this.counters = counters;
            Text = title;
            ClientSize = new Size(420, 360);
            Controls.Add(list);
            Activated += (s, e) => RefreshCounters();
            // Closing only hides the window, so its owner can show it again.
            FormClosing += (s, e) => { if (e.CloseReason == CloseReason.UserClosing) { e.Cancel = true; Hide(); } };
        }

        public void RefreshCounters()
        {
            list.Items.Clear();
            tsCameraErrorCounters current = counters();
            if (current == null)
            {
                return;
            }
            Add(current, string.Empty);
            Add(current.IS_CAP_STATUS_Errors, "IS_CAP_STATUS: ");
        }

        private void Add(object source, string prefix)
        {
            foreach (FieldInfo field in source.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (field.FieldType == typeof(long))
                {
                    list.Items.Add(prefix + field.Name + ": " + field.GetValue(source));
                }
            }
        }
    }
}
