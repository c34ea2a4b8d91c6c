namespace TubeContracts.Enums
{
    /// <summary>
    /// The look of an interaction window and the buttons it offers.
    /// </summary>
    public enum InteractionWindowStatus
    {
        /// <summary>
        /// Something could not be done: the message with only a close button.
        /// </summary>
        Cancel,

        /// <summary>
        /// A warning: the message with a warning sign and an OK button.
        /// </summary>
        Exclamation,

        /// <summary>
        /// A notice that does not wait for the user: no buttons, its owner closes it.
        /// </summary>
        NoWait
    }
}
