using System.Collections;
using System.IO;
using System.Windows.Forms;
using JalbeNix.Signaling.Interface;
using JalbeNix.ServiceRegistry;
using TubeContracts.Enums;

namespace TubeForms
{
    public partial class nqSettingsWindow : Form
  {
    /// <summary>
    /// Looks up the signal queue from the service registry and queues an immediate system reset
    /// signal.
    /// </summary>
    internal static void SendSystemReset() {
      ISignalQueue signalQueue = ServiceExtensions.Services[ServiceType.SignalQueue] as ISignalQueue;
      ISignal signal = signalQueue.CreateImmediateSignal(SignalTypes.SystemReset);
      // All bits of the event mask are set, so the reset is not limited to any subset of
      // listeners.
      signal.EventMask = uint.MaxValue;
      signalQueue.Add(signal);
    }

    internal static string GetSerialFilePath(string path, string serial, int count)
    {
        // Produces "<serial>_<count>.xml" inside the given folder, e.g. serial "A7" and count 3
        // give "A7_3.xml".
        return Path.Combine(path, string.Format("{0}_{1}.xml", serial, count));
    }

    /// <summary>
    /// Sorts licence list rows by the text of one column; a non-zero mode reverses the order.
    /// </summary>
    private class LicenseComparer : IComparer
    {
      public LicenseComparer(int column, int mode)
      {
        this.m_Col = column;
        this.m_Mode = mode;
      }

      public int Compare(object x, object y)
      {
        int num = string.Compare(((ListViewItem) x).SubItems[this.m_Col].Text, ((ListViewItem) y).SubItems[this.m_Col].Text);
        if (this.m_Mode != 0)
          num = -1 * num;
        // Ties in column 1 fall back to column 0 in ascending order, even when the mode is
        // descending.
        if (num == 0 && this.m_Col == 1)
          num = string.Compare(((ListViewItem) x).SubItems[0].Text, ((ListViewItem) y).SubItems[0].Text);
        return num;
      }

      private int m_Col;
      private int m_Mode;
    }

    public enum PreSelectableTab
    {
      tabConfiguration1,
      tabTraversingCamera1,
      tabDebug
    }
    }
}
