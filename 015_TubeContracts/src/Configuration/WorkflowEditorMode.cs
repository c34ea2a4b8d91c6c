/*
 * Editor modes; Unlicensed is first and so is the default zero value.
 */
namespace TubeContracts.Configuration
{
    public enum WorkflowEditorMode
    {
        Unlicensed,
        Viewer,
        Editor,
        Config,
        Cut,
        Rework,
        Rewinder
    }
}
