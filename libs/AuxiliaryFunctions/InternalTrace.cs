using System.Diagnostics;
using System.Globalization;

namespace AuxiliaryFunctions
{
    /// <summary>
    /// Timing and diagnostic lines for developers, written to the trace listeners of the program
    /// (the debugger's output by default), not to the log.
    /// </summary>
    public static class InternalTrace
    {
        public static void WriteLine(string format, params object[] args)
        {
            Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, format, args));
        }
    }
}
