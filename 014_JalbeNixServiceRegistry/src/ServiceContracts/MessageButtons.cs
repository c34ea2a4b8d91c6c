using System;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    /// <summary>
    /// The buttons of a popup message: OK alone, or OK and Cancel.
    /// </summary>
    public enum MessageButtons
    {
        Ok,
        OkCancel
    }

    public static class StatusMessageServiceExtensions
    {
        /// <summary>
        /// A popup with the buttons given: the popup shows Cancel when it has a cancel action, so
        /// OkCancel supplies one that does nothing where none is given.
        /// </summary>
        public static MessageHandle PopupMessage(this IStatusMessageService service, string text, Action onConfirm, Action onCancel,
            Func<bool> canConfirm, MessageButtons buttons)
        {
            if (buttons == MessageButtons.OkCancel && onCancel == null)
            {
                onCancel = () => { };
            }
            return service.PopupMessage(text, onConfirm, onCancel, canConfirm);
        }
    }
}
