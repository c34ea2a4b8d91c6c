using System.Windows.Forms;

namespace TubeControls
{
    /// <summary>
    /// Check box of the settings windows. A value is set without running a handler through
    /// VisualHelper.SetCheckProgrammatically (also as an extension: box.SetCheckProgrammatically).
    /// </summary>
    public class nqCheckBox : CheckBox
    {
    }
}
