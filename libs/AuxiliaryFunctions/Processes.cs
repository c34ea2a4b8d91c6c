using System;
using System.Diagnostics;
using System.Linq;

namespace AuxiliaryFunctions
{
    /// <summary>
    /// Starting other programs.
    /// </summary>
    public static class Processes
    {
        /// <summary>
        /// Runs a program to its end and returns its exit code; runAsAdmin asks Windows for
        /// elevation (elsewhere it runs as the current user).
        /// </summary>
        public static int RunAndWait(string fileName, string[] args, bool runAsAdmin = false)
        {
            var startInfo = new ProcessStartInfo(fileName, string.Join(" ", args.Select(a => a.Contains(" ") ? "\"" + a + "\"" : a)))
            {
                UseShellExecute = runAsAdmin && Environment.OSVersion.Platform == PlatformID.Win32NT,
                Verb = runAsAdmin ? "runas" : string.Empty
            };
            using (var process = Process.Start(startInfo))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}
