/*
 * Shows timed status text and popup messages with optional confirm and cancel actions; a
 * MessageHandle identifies each popup for changing or closing it.
 */
using System;
using JalbeNix.ServiceRegistry.Exceptions;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public interface IStatusMessageService : IService
    {
        void SetText(string s, int durationSeconds);
        void Reset(bool force = false);
        string Text { get; }

        MessageHandle PopupMessage(string text, Action onConfirm = null, Action onCancel = null,
        Func<bool> CanConfirm = null);

        MessageHandle PopupFastCutMessage(string text, Action onConfirm = null, Action onCancel = null,
            Func<bool> CanConfirm = null);

        bool ChangeMessage(MessageHandle message, string text);
        void CloseMessage(MessageHandle handle);
    }
}
