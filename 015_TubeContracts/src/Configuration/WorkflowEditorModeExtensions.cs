/*
 * Maps an editor mode to a display name.
 */
namespace TubeContracts.Configuration
{
    public static class WorkflowEditorModeExtensions
    {
        /// <summary>
        /// Only Viewer and Editor get names of their own; Unlicensed and every other mode, Rewinder
        /// for example, get the same default string.
        /// </summary>
        public static string GetGUIName(this WorkflowEditorMode me)
        {
            switch (me)
            {
                case WorkflowEditorMode.Unlicensed:
                    return "QLink Viewable Roll Editor";
                case WorkflowEditorMode.Viewer:
                    return "QLink Viewer";
                case WorkflowEditorMode.Editor:
                    return "QLink Editor";
                default:
                    return "QLink Viewable Roll Editor";
            }
        }
    }
}
