using System;
using System.Linq;

namespace Brilato.Core
{
    /// <summary>
    /// How the stripe cameras expose: with the strobe of the lights (default), or with an exposure
    /// time of their own (expert). The settings store it by name ("DEFAULT"), the settings window
    /// lists it by its text; both cast to the one instance of each mode.
    /// </summary>
    public sealed class nqStrobeMode
    {
        private readonly string m_Name;
        private readonly string m_GuiName;

        private nqStrobeMode(uint shutterMode, string name, string guiName)
        {
            ShutterMode = shutterMode;
            m_Name = name;
            m_GuiName = guiName;
        }

        /// <summary>
        /// Shutter mode the cameras are set to; its index in the camera's shutter mode list.
        /// </summary>
        public uint ShutterMode { get; }

        public static readonly nqStrobeMode Default = new nqStrobeMode(0, "DEFAULT", "Strobe");
        public static readonly nqStrobeMode Expert = new nqStrobeMode(1, "EXPERT", "Expert");

        private static readonly nqStrobeMode[] All = { Default, Expert };

        /// <summary>
        /// The texts the settings window lists.
        /// </summary>
        public static string[] GUINames() => All.Select(m => m.m_GuiName).ToArray();

        public string ToGuiString() => m_GuiName;

        public override string ToString() => m_Name;

        public static implicit operator string(nqStrobeMode mode) => mode.m_Name;

        /// <summary>
        /// By name or text, ignoring case; blank gives Default, anything else unknown throws
        /// InvalidCastException.
        /// </summary>
        public static explicit operator nqStrobeMode(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return Default;
            }
            return All.FirstOrDefault(m => string.Equals(m.m_Name, text, StringComparison.OrdinalIgnoreCase)
                                           || string.Equals(m.m_GuiName, text, StringComparison.OrdinalIgnoreCase))
                   ?? throw new InvalidCastException($"No strobe mode '{text}'.");
        }
    }
}
