using System.IO;
using System.Linq;

namespace AuxiliaryFunctions.IO
{
    /// <summary>
    /// File names and their rules.
    /// </summary>
    public static class Files
    {
        /// <summary>
        /// Replaces every character a file name may not hold, and each of additionalInvalidChars,
        /// by replacement.
        /// </summary>
        public static string MakeSafeFileName(string name, char[] additionalInvalidChars, char replacement)
        {
            var invalid = Path.GetInvalidFileNameChars().Concat(additionalInvalidChars ?? new char[0]).Concat(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }).ToArray();
            var chars = (name ?? string.Empty).ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (invalid.Contains(chars[i]))
                {
                    chars[i] = replacement;
                }
            }
            return new string(chars);
        }

        /// <summary>
        /// The name with each character a file name may not hold replaced by '_': "A/B:1" gives
        /// "A_B_1".
        /// </summary>
        public static string MakeSafeFileName(string name)
        {
            return MakeSafeFileName(name, null, '_');
        }

        /// <summary>
        /// Start of the names of the cameras' white balance images in the configuration folder.
        /// </summary>
        public const string DefaultWhiteBalanceFilenamePrefix = "WhiteBalance";

        /// <summary>
        /// The company logo of the reports, in the configuration folder.
        /// </summary>
        public const string CompanyLogoFileName = "CompanyLogo.png";

        /// <summary>
        /// The debug list of the settings window written out, in the debug folder.
        /// </summary>
        public const string DebugLogFileName = "DebugLog.txt";
    }
}
