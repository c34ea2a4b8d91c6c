// Stand-in for Ghostscript.NET's GhostscriptProcessor: it binds to the Ghostscript installed on
// the machine (Debian's `gs`, or Ghostscript's console program on Windows) instead of loading the
// native library.
using System;
using System.IO;
using System.Linq;

namespace Ghostscript.NET.Processor
{
    /// <summary>
    /// A Ghostscript instance. library holds the native library's bytes; null takes the
    /// Ghostscript installed on the machine; when there is none, the constructor throws.
    /// </summary>
    public class GhostscriptProcessor : IDisposable
    {
        public GhostscriptProcessor(byte[] library)
        {
            if (library != null)
            {
                throw new NotSupportedException("Ghostscript runs as the installed program here; a library image cannot be loaded.");
            }
            var names = Environment.OSVersion.Platform == PlatformID.Win32NT ? new[] { "gswin64c.exe", "gswin32c.exe" } : new[] { "gs" };
            m_Executable = (Environment.GetEnvironmentVariable("PATH") ?? string.Empty)
                .Split(Path.PathSeparator)
                .SelectMany(dir => names.Select(name => Path.Combine(dir, name)))
                .FirstOrDefault(File.Exists);
            if (m_Executable == null)
            {
                throw new DllNotFoundException("Ghostscript is not installed.");
            }
        }

        private string m_Executable;

        public void Dispose()
        {
            m_Executable = null;
        }
    }
}
