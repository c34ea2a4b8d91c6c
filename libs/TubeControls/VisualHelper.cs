using System;
using System.Windows.Forms;

namespace TubeControls
{
    /// <summary>
    /// Sets a control's value from the program without running the given change handler, so a
    /// handler that writes the user's choice back to the settings does not run while the settings
    /// are shown. The handler is detached while the value is set and attached again afterwards;
    /// pass the handler wired to the control. Callable as VisualHelper.X(control, ...) or as
    /// control.X(...).
    /// </summary>
    public static class VisualHelper
    {
        /// <summary>
        /// Checks or unchecks the box without running handler for CheckedChanged.
        /// </summary>
        public static void SetCheckProgrammatically(this CheckBox checkBox, EventHandler handler, bool isChecked)
        {
            checkBox.CheckedChanged -= handler;
            checkBox.Checked = isChecked;
            checkBox.CheckedChanged += handler;
        }

        /// <summary>
        /// Selects the entry at index (-1: none) without running handler for SelectedIndexChanged.
        /// </summary>
        public static void SetIndexProgrammatically(this ComboBox comboBox, EventHandler handler, int index)
        {
            comboBox.SelectedIndexChanged -= handler;
            comboBox.SelectedIndex = index;
            comboBox.SelectedIndexChanged += handler;
        }

        /// <summary>
        /// Selects the entry with this key (case ignored; none when no entry has it) without
        /// running handler for SelectedIndexChanged.
        /// </summary>
        public static void SetSelectedKeyProgrammatically(this nqComboBox comboBox, EventHandler handler, string key)
        {
            SetIndexProgrammatically(comboBox, handler, comboBox.IndexOfKey(key));
        }

        /// <summary>
        /// Binds the box to a list (null unbinds it) without running handler for
        /// SelectedIndexChanged.
        /// </summary>
        public static void SetDataSourceProgrammatically(this ComboBox comboBox, EventHandler handler, object dataSource)
        {
            comboBox.SelectedIndexChanged -= handler;
            comboBox.DataSource = dataSource;
            comboBox.SelectedIndexChanged += handler;
        }
    }
}
