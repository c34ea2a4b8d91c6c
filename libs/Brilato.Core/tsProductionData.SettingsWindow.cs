using System;
using System.Drawing;

namespace Brilato.Core
{
    public partial class tsProductionData
    {
        /// <summary>
        /// Raised with the number of missed triggers after which the camera thread reports an
        /// emergency error.
        /// </summary>
        public static event Action<int> EvtSetMissedTriggerAsEmergencyError;

        public static void RaiseSetMissedTriggerAsEmergencyError(int numberOfMissedTriggerAsEmergencyError)
        {
            EvtSetMissedTriggerAsEmergencyError?.Invoke(numberOfMissedTriggerAsEmergencyError);
        }

        /// <summary>
        /// Raised when the repeat configuration (the stripe paddings and the repeat taken from
        /// them) is to be worked out anew; true when settings changed.
        /// </summary>
        public static event Action<bool> EvtUpdateRepeatConfig;

        public void UpdateRepeatConfig(bool settingsChanged)
        {
            EvtUpdateRepeatConfig?.Invoke(settingsChanged);
        }

        /// <summary>
        /// The main window shows the temperatures of the cameras.
        /// </summary>
        public bool ShowCameraTemperature { get; set; }

        /// <summary>
        /// The film recorder (Film.FilmMaker) records.
        /// </summary>
        public bool MakeFilm { get; set; }

        /// <summary>
        /// Debug: the live image is filled with DebugLiveImageFillColor.
        /// </summary>
        public bool DebugFillLiveImageWithColor { get; set; }
        public Color DebugLiveImageFillColor { get; set; } = Color.Black;
    }
}
