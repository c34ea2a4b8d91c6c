namespace Brilato.Core
{
    public static partial class GD
    {
        /// <summary>
        /// State of the running production.
        /// </summary>
        public static class Production
        {
            /// <summary>
            /// True while defects are inspected.
            /// </summary>
            public static bool InspectionEnabled { get; set; }

            /// <summary>
            /// Keeps the IO controller outputs when the cameras stop.
            /// </summary>
            public static bool KeepControllerAlive { get; set; }

            /// <summary>
            /// The repeat the inspection works on and the sublot it belongs to.
            /// </summary>
            public static ProcessedRepeatInfo CurrentProcessedRepeatInfo { get; } = new ProcessedRepeatInfo();

            /// <summary>
            /// Per camera: true when the shadow buffer holds the white balance in use, so the next
            /// calculation fills the main buffer.
            /// </summary>
            public static bool[] UseWhiteBalanceShadowBuffer { get; set; } = new bool[StripeCameraSlots];
        }
    }
}
