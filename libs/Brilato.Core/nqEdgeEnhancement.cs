using System;
using System.Linq;

namespace Brilato.Core
{
    /// <summary>
    /// How strongly the traversing camera sharpens its image (the camera's edge enhancement):
    /// off, weak or strong. The settings store it by name ("OFF"), the settings window lists it by
    /// its text; both cast to the one instance of each level.
    /// </summary>
    public sealed class nqEdgeEnhancement
    {
        private readonly string m_Name;
        private readonly string m_GuiName;

        private nqEdgeEnhancement(uint sharpenValue, string name, string guiName)
        {
            SharpenValue = sharpenValue;
            m_Name = name;
            m_GuiName = guiName;
        }

        /// <summary>
        /// The value the camera's edge enhancement is set to (0 off, 1 strong, 2 weak).
        /// </summary>
        public uint SharpenValue { get; }

        public static readonly nqEdgeEnhancement Off = new nqEdgeEnhancement(0, "OFF", "Off");
        public static readonly nqEdgeEnhancement Weak = new nqEdgeEnhancement(2, "WEAK", "Weak");
        public static readonly nqEdgeEnhancement Strong = new nqEdgeEnhancement(1, "STRONG", "Strong");

        public static readonly nqEdgeEnhancement Default = Off;

        private static readonly nqEdgeEnhancement[] All = { Off, Weak, Strong };

        /// <summary>
        /// The texts the settings window lists.
        /// </summary>
        public static string[] GUINames() => All.Select(e => e.m_GuiName).ToArray();

        public string ToGuiString() => m_GuiName;

        public override string ToString() => m_Name;

        public static implicit operator string(nqEdgeEnhancement enhancement) => enhancement.m_Name;

        /// <summary>
        /// By name or text, ignoring case; blank gives Default, anything else unknown throws
        /// InvalidCastException.
        /// </summary>
        public static explicit operator nqEdgeEnhancement(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return Default;
            }
            return All.FirstOrDefault(e => string.Equals(e.m_Name, text, StringComparison.OrdinalIgnoreCase)
                                           || string.Equals(e.m_GuiName, text, StringComparison.OrdinalIgnoreCase))
                   ?? throw new InvalidCastException($"No edge enhancement '{text}'.");
        }
    }
}
