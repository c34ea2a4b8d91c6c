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
        /// The repeat configuration (the stripe paddings and the repeat taken from them) is
        /// worked out anew for the roll in production; true when settings changed.
        /// </summary>
        public void UpdateRepeatConfig(bool settingsChanged)
        {
            GD.Production.UpdateRepeatConfig(settingsChanged);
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
