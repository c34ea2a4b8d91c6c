using System.Collections.Generic;

namespace Brilato.Core
{
    /// <summary>
    /// The ways of viewing the web by name, written to the web viewing settings file.
    /// </summary>
    public class nqWebViewingSettings : Dictionary<string, nqWebViewingSetting>
    {
        /// <summary>
        /// The way the web is viewed unless another is chosen.
        /// </summary>
        public const string Normal = "NORMAL";

        /// <summary>
        /// Holds the NORMAL way, neither mirrored nor rotated; reading a file replaces the entries
        /// with the file's.
        /// </summary>
        public nqWebViewingSettings()
        {
            Add(Normal, new nqWebViewingSetting());
        }
    }
}
