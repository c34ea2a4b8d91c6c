using System;
using System.Linq;

namespace TubeSystem.Objects
{
    /// <summary>
    /// Direction the roll map draws the roll in. The settings store it by name ("LeftRight"), the
    /// roll map's combo boxes by index; both cast to the one instance of each direction.
    /// </summary>
    public sealed class RollDirection
    {
        /// <summary>
        /// Position 0 on the left, the newest repeats on the right.
        /// </summary>
        public static readonly RollDirection LeftRight = new RollDirection("LeftRight", "Left to right");

        /// <summary>
        /// Position 0 on the right, the newest repeats on the left.
        /// </summary>
        public static readonly RollDirection RightLeft = new RollDirection("RightLeft", "Right to left");

        public static readonly RollDirection Default = LeftRight;

        private static readonly RollDirection[] All = { LeftRight, RightLeft };

        private readonly string m_Name;
        private readonly string m_GuiName;

        private RollDirection(string name, string guiName)
        {
            m_Name = name;
            m_GuiName = guiName;
        }

        /// <summary>
        /// The texts the settings window lists, in index order.
        /// </summary>
        public static string[] GUINames()
        {
            return All.Select(d => d.m_GuiName).ToArray();
        }

        public string ToGuiString()
        {
            return m_GuiName;
        }

        public override string ToString()
        {
            return m_Name;
        }

        /// <summary>
        /// By name or by GUI text; anything else is the default direction.
        /// </summary>
        public static explicit operator RollDirection(string name)
        {
            return All.FirstOrDefault(d => string.Equals(d.m_Name, name, StringComparison.OrdinalIgnoreCase) || d.m_GuiName == name) ?? Default;
        }

        /// <summary>
        /// By index: 0 is LeftRight, 1 RightLeft; other indexes give the default direction.
        /// </summary>
        public static explicit operator RollDirection(int index)
        {
            return index >= 0 && index < All.Length ? All[index] : Default;
        }

        public static implicit operator string(RollDirection direction)
        {
            return direction?.m_Name;
        }
    }
}
