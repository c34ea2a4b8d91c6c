using System.IO;
using System.Linq;

namespace TubeSystem
{
    /// <summary>
    /// File names and name formats of the system.
    /// </summary>
    public static class nqFile
    {
        /// <summary>
        /// Time stamp in file and folder names; sorts in time order and holds no character a file
        /// name forbids.
        /// </summary>
        public const string CasualDateTimeFormat = "yyyy-MM-dd_HH-mm-ss";

        public const string DefinitionUserSettingsFileName = "UserSettings.xml";

        /// <summary>
        /// Raw stripe stream of one camera; {0} is the camera index.
        /// </summary>
        public const string OutputSimulationStreamFileNamePattern = "SimulationStream{0}.raw";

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
    }
}
