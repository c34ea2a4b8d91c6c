using System;
using System.Linq;

namespace TubeWpfControls.RollMap
{
    /// <summary>
    /// Order the roll map stacks the lanes in. The settings store it by name ("UpDown"), the roll
    /// map's combo boxes by index; both cast to the one instance of each arrangement.
    /// </summary>
    public sealed class LaneArrangement
    {
        /// <summary>
        /// Lane 1 at the top.
        /// </summary>
        public static readonly LaneArrangement UpDown = new LaneArrangement("UpDown", "First lane on top");

        /// <summary>
        /// Lane 1 at the bottom.
        /// </summary>
        public static readonly LaneArrangement DownUp = new LaneArrangement("DownUp", "First lane at the bottom");

        public static readonly LaneArrangement Default = UpDown;

        private static readonly LaneArrangement[] All = { UpDown, DownUp };

        private readonly string m_Name;
        private readonly string m_GuiName;

        private LaneArrangement(string name, string guiName)
        {
            m_Name = name;
            m_GuiName = guiName;
        }

        /// <summary>
        /// The texts the settings window lists, in index order.
        /// </summary>
        public static string[] GUINames()
        {
            return All.Select(a => a.m_GuiName).ToArray();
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
        /// By name or by GUI text; anything else is the default arrangement.
        /// </summary>
        public static explicit operator LaneArrangement(string name)
        {
            return All.FirstOrDefault(a => string.Equals(a.m_Name, name, StringComparison.OrdinalIgnoreCase) || a.m_GuiName == name) ?? Default;
        }

        /// <summary>
        /// By index: 0 is UpDown, 1 DownUp; other indexes give the default arrangement.
        /// </summary>
        public static explicit operator LaneArrangement(int index)
        {
            return index >= 0 && index < All.Length ? All[index] : Default;
        }

        public static implicit operator string(LaneArrangement arrangement)
        {
            return arrangement?.m_Name;
        }
    }
}
