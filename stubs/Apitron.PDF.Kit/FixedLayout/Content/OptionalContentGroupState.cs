// Part of the stand-in for Apitron PDF Kit: the state of an optional content group in a usage
// entry (the PDF names /ON and /OFF).
namespace Apitron.PDF.Kit.FixedLayout.Content
{
    public enum OptionalContentGroupState
    {
        /// <summary>The group's content is shown (/ON).</summary>
        On,
        /// <summary>The group's content is hidden (/OFF).</summary>
        Off,
        /// <summary>No state: the document names none; a usage saved with it leaves the entry out.</summary>
        Unavailable
    }
}
