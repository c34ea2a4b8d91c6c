using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Brilato.Core;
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
    /// The main window's form of the constructor: the main window does the debug actions; the
    /// reference image width is not read here.
    /// </summary>
    public nqSettingsWindow(ITSDebug debug, int referenceImageWidth) : this(debug, (Action)null)
    {
    }

    /// <summary>
    /// Set by the main window: the settings are saved when the operator closes the window.
    /// </summary>
    public bool SaveSettingsOnClose { get; set; }

    /// <summary>
    /// The filter timings of the inspection are shown on the diagnosis tab beside the others.
    /// </summary>
    public bool FITimingUpdateable => DiagnosisUpdateable;

    /// <summary>Raised after the number of parallel feeds of the algorithms was changed.</summary>
    public event SenderHandler NumberOfParallelFeedsInAlgorithmsChanged;
    /// <summary>Raised before a restart: the main window saves the settings and stops its threads.</summary>
    public event SenderHandler EventTerminateSystemThreads;
    /// <summary>Raised after the stripe cameras' left/right mirror was changed: the lanes and zones follow.</summary>
    public event SenderHandler EventChangeLeftRightMirrorMode;
    /// <summary>Raised with the queue dump: the main window logs its QLink signal queues.</summary>
    public event SenderHandler DumpQLinkSignalQueue;

    /// <summary>
    /// Saves the settings and stops the system threads (through the main window), then starts
    /// the program again.
    /// </summary>
    private void Restart()
    {
      EventTerminateSystemThreads?.Invoke();
      Application.Restart();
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
        int result = string.Compare(((ListViewItem) x).SubItems[this.m_Col].Text, ((ListViewItem) y).SubItems[this.m_Col].Text);
        if (this.m_Mode != 0)
          result = -1 * result;
        // Ties in column 1 fall back to column 0 in ascending order, even when the mode is
        // descending.
        if (result == 0 && this.m_Col == 1)
          result = string.Compare(((ListViewItem) x).SubItems[0].Text, ((ListViewItem) y).SubItems[0].Text);
        return result;
      }

      private int m_Col;
      private int m_Mode;
    }

    public enum PreSelectableTab
    {
      tabConfiguration1,
      tabTraversingCamera1,
      tabDebug,
      // The names the main window's hotkeys use: Ctrl+Shift+C, T and D.
      Camera = tabConfiguration1,
      Sensor = tabTraversingCamera1,
      LogConfig = tabDebug
    }
    }
}
