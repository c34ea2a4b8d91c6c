using System;
using System.Windows.Forms;

namespace Brilato.Core
{
    public static partial class GD
    {
        /// <summary>
        /// Runs method on the thread of control (waiting for it) and returns its result; called
        /// on that thread, or before the control has a window, it runs at once.
        /// </summary>
        public static object MethInvoke(Control control, Delegate method)
        {
            if (control.InvokeRequired)
            {
                return control.Invoke(method);
            }
            return method.DynamicInvoke();
        }
    }
}
