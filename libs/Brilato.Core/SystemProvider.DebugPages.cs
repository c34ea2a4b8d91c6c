using System;

namespace Brilato.Core
{
    public partial class SystemProvider
    {
        /// <summary>
        /// Raised when the debug window shows or hides a debug page of the settings window
        /// (tsProductionData.ShowTCDebugPage and the like); the argument is the new state.
        /// </summary>
        public event Action<bool> ToggleTCDebugPage;
        public event Action<bool> ToggleWorkflowDebugPage;
        public event Action<bool> ToggleDMDebugPage;
        public event Action<bool> ToggleFilmRecorderPage;

        public void RaiseToggleTCDebugPage(bool show)
        {
            ToggleTCDebugPage?.Invoke(show);
        }

        public void RaiseToggleWorkflowDebugPage(bool show)
        {
            ToggleWorkflowDebugPage?.Invoke(show);
        }

        public void RaiseToggleDMDebugPage(bool show)
        {
            ToggleDMDebugPage?.Invoke(show);
        }

        public void RaiseToggleFilmRecorderPage(bool show)
        {
            ToggleFilmRecorderPage?.Invoke(show);
        }
    }
}
