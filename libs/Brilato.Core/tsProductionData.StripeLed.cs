namespace Brilato.Core
{
    public partial class tsProductionData
    {
        /// <summary>
        /// True once the program's cameras (GD.Vision) have been initialised without an error.
        /// </summary>
        public static bool CameraInitializedOK => GD.Vision?.CameraInitializedOK ?? false;

        /// <summary>
        /// The warning that the stripe cameras read a wrong sync LED code: whether the operator
        /// asked not to see it again, and how many of its messages are open (changed under
        /// StripeLEDCodeDialogsTogglerLock).
        /// </summary>
        public bool StripeLEDCodeDontShowAgain { get; private set; }

        public int CountedStripeLEDCodeDialogs { get; private set; }

        public object StripeLEDCodeDialogsTogglerLock { get; } = new object();

        public void StripeLEDCodeDontShowMessageAgainToggle(bool dontShowAgain)
        {
            StripeLEDCodeDontShowAgain = dontShowAgain;
        }

        /// <summary>
        /// Counts a message as opened (true) or closed (false).
        /// </summary>
        public void StripeLEDCodeDialogsToggler(bool opened)
        {
            CountedStripeLEDCodeDialogs += opened ? 1 : -1;
        }
    }
}
