using System;
using System.Windows.Forms;

namespace Brilato.Core
{
    public static partial class GD
    {
        /// <summary>
        /// Runs method on the thread of control (waiting for it), or at once when the caller is on
        /// that thread already or the control has no window yet; gives the method's result.
        /// </summary>
        public static object MethInvoke(Control control, Delegate method)
        {
            if (method == null)
                throw new ArgumentNullException(nameof(method));

            if (control != null && control.IsHandleCreated && control.InvokeRequired)
                return control.Invoke(method);

            return method.DynamicInvoke();
        }
    }
}
