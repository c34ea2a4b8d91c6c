using System;
using System.Collections.Generic;
using System.Windows.Threading;
using Brilato.Core;

namespace TubeWpfControls.Workflow
{
    /// <summary>
    /// Asks for the roll information (order, article, roll) without blocking its caller: the
    /// input window opens once the caller's work is done. Accepted values go to the order, the
    /// loaded job and the roll, each only if the configuration selects it.
    /// </summary>
    public class QLinkRollInfoInputManager
    {
        private QLinkInputParserWindow m_Window;

        /// <summary>
        /// Raised when the window closes; true when the input was accepted.
        /// </summary>
        public event Action<bool> DialogClosed;

        /// <summary>
        /// A window still open is closed first.
        /// </summary>
        public void ShowNonModal(QLinkRollInfoInputConfiguration config)
        {
            m_Window?.Close();
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
            {
                m_Window = new QLinkInputParserWindow(config);
                bool accepted = m_Window.ShowDialog() == true;
                if (accepted)
                {
                    Apply(m_Window.Results, config.Selection);
                }
                m_Window = null;
                DialogClosed?.Invoke(accepted);
            }));
        }

        private static void Apply(Dictionary<string, string> results, QLinkBarcodeInformationFlags selection)
        {
            string value;
            if (selection.HasFlag(QLinkBarcodeInformationFlags.OrderID) && results.TryGetValue(nqConst.KeyName_OrderID, out value)
                && !GD.Production.State.IsInProduction)
            {
                GD.Production.OrderManagement.Change(value);
            }
            if (selection.HasFlag(QLinkBarcodeInformationFlags.ArticleID) && results.TryGetValue(nqConst.KeyName_ArticleID, out value)
                && !GD.Production.State.IsInProduction)
            {
                GD.Production.CurrentlyLoadedJobName = value;
            }
            if (selection.HasFlag(QLinkBarcodeInformationFlags.RollID) && results.TryGetValue(nqConst.KeyName_RollID, out value))
            {
                if (GD.Production.State.IsInProduction)
                {
                    GD.Production.CurrentRollTicket.RollID = value;
                }
                else
                {
                    GD.Production.OrderManagement.NextRollID = value;
                }
            }
        }
    }
}
