using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NLog;
using PdfSharp.Fonts;

namespace Brilato.Pdf
{
    /// <summary>
    /// Finds the font files for the text of the documents: Arial where Windows has it, else a sans
    /// serif font of the machine (DejaVu Sans of Debian's fonts-dejavu-core, Liberation Sans, ...).
    /// Every family name maps to that one font, in its regular, bold, italic and bold italic faces;
    /// a face without a file of its own is simulated from the regular one.
    /// </summary>
    internal class PdfFontResolver : IFontResolver
    {
        private static Logger log = LogManager.GetCurrentClassLogger();
        private static readonly object s_InstallLock = new object();

        /// <summary>
        /// File names of the regular, bold, italic and bold italic faces, best first.
        /// </summary>
        private static readonly string[][] s_Candidates =
        {
            new[] { "arial.ttf", "arialbd.ttf", "ariali.ttf", "arialbi.ttf" },
            new[] { "DejaVuSans.ttf", "DejaVuSans-Bold.ttf", "DejaVuSans-Oblique.ttf", "DejaVuSans-BoldOblique.ttf" },
            new[] { "LiberationSans-Regular.ttf", "LiberationSans-Bold.ttf", "LiberationSans-Italic.ttf", "LiberationSans-BoldItalic.ttf" },
            new[] { "Arimo-Regular.ttf", "Arimo-Bold.ttf", "Arimo-Italic.ttf", "Arimo-BoldItalic.ttf" },
            new[] { "Vera.ttf", "VeraBd.ttf", "VeraIt.ttf", "VeraBI.ttf" },
        };

        /// <summary>
        /// Paths of the four faces, indexed bold + 2 * italic; null entries are simulated.
        /// </summary>
        private readonly Lazy<string[]> m_Faces = new Lazy<string[]>(FindFaces);
        private readonly Dictionary<string, byte[]> m_FontData = new Dictionary<string, byte[]>();

        /// <summary>
        /// Makes this resolver the one of PDFsharp, unless the program has set one already (PDFsharp
        /// allows no change once a font was used).
        /// </summary>
        public static void Install()
        {
            lock (s_InstallLock)
            {
                if (GlobalFontSettings.FontResolver == null)
                {
                    GlobalFontSettings.FontResolver = new PdfFontResolver();
                }
            }
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
        {
            var faces = m_Faces.Value;
            if (faces[0] == null)
            {
                throw new InvalidOperationException("No TrueType font for PDF text found on this machine (on Debian install fonts-dejavu-core).");
            }

            string face = faces[(bold ? 1 : 0) + (italic ? 2 : 0)];
            if (face != null)
            {
                return new FontResolverInfo(face);
            }
            // Bold italic falls back to the bold face before the regular one.
            if (bold && italic && faces[1] != null)
            {
                return new FontResolverInfo(faces[1], false, true);
            }
            return new FontResolverInfo(faces[0], bold, italic);
        }

        public byte[] GetFont(string faceName)
        {
            lock (m_FontData)
            {
                if (!m_FontData.TryGetValue(faceName, out byte[] data))
                {
                    data = File.ReadAllBytes(faceName);
                    m_FontData.Add(faceName, data);
                }
                return data;
            }
        }

        private static string[] FindFaces()
        {
            var files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var folder in FontFolders())
            {
                try
                {
                    foreach (var file in Directory.EnumerateFiles(folder, "*.ttf", SearchOption.AllDirectories))
                    {
                        var name = Path.GetFileName(file);
                        if (!files.ContainsKey(name))
                        {
                            files.Add(name, file);
                        }
                    }
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    log.Debug(ex, "Font folder {0} not searched", folder);
                }
            }

            foreach (var candidate in s_Candidates)
            {
                if (files.ContainsKey(candidate[0]))
                {
                    var faces = candidate.Select(name => files.TryGetValue(name, out string path) ? path : null).ToArray();
                    log.Info("PDF text uses the font {0}", faces[0]);
                    return faces;
                }
            }

            // Any sans serif font, else any font at all, in its regular face only.
            var any = files.Values.OrderBy(path => path, StringComparer.Ordinal).ToList();
            var fallback = any.FirstOrDefault(path => Path.GetFileName(path).IndexOf("Sans", StringComparison.OrdinalIgnoreCase) >= 0) ?? any.FirstOrDefault();
            if (fallback == null)
            {
                log.Error("No TrueType font found for PDF text");
            }
            else
            {
                log.Info("PDF text uses the font {0}", fallback);
            }
            return new[] { fallback, null, null, null };
        }

        private static IEnumerable<string> FontFolders()
        {
            var home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            var folders = new[]
            {
                Environment.GetFolderPath(Environment.SpecialFolder.Fonts),
                Path.Combine(Environment.GetEnvironmentVariable("WINDIR") ?? @"C:\Windows", "Fonts"),
                "/usr/share/fonts",
                "/usr/local/share/fonts",
                string.IsNullOrEmpty(home) ? null : Path.Combine(home, ".local", "share", "fonts"),
                string.IsNullOrEmpty(home) ? null : Path.Combine(home, ".fonts"),
            };
            return folders.Where(folder => !string.IsNullOrEmpty(folder) && Directory.Exists(folder)).Distinct(StringComparer.OrdinalIgnoreCase);
        }
    }
}
