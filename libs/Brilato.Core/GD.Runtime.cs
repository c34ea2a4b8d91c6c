using System;
using TubeHardware;
using TubeSystem;

namespace Brilato.Core
{
    public static partial class GD
    {
        /// <summary>
        /// The running production's state of the traversing camera.
        /// </summary>
        public static tsTCProductionData TCProduction => tsTCProductionData.Instance;

        /// <summary>
        /// Writes the raw camera stream to simulation files while recording is on.
        /// </summary>
        public static TubeSystem.CameraLiveStream.CameraStreamWriter CameraStreamWriter => TubeSystem.CameraLiveStream.CameraStreamWriter.Instance;

        /// <summary>
        /// Makes the given camera thread object the program's (GD.Vision).
        /// </summary>
        public static void SetThreadClassObject(IuEyeThreadClass threadClassObject)
        {
            Vision = threadClassObject;
        }

        /// <summary>
        /// A repeat count as shown on the buttons, with thousands separators.
        /// </summary>
        public static string RepeatCounterToText(long repeatCount)
        {
            return repeatCount.ToString("#,0");
        }

        /// <summary>
        /// Debug requests of the main window's debug panel.
        /// </summary>
        public static class Debug
        {
            /// <summary>
            /// Raised with the number of images to save, and of defects to make up, in an
            /// emergency test.
            /// </summary>
            public static event Action<int> EmergencySaveImagesEvent;
            public static event Action<int> EmergencyGenerateDefectsEvent;

            public static void RaiseEmergencySaveImagesEvent(int count)
            {
                EmergencySaveImagesEvent?.Invoke(count);
            }

            public static void RaiseEmergencyGenerateDefectsEvent(int count)
            {
                EmergencyGenerateDefectsEvent?.Invoke(count);
            }
        }
    }
}
