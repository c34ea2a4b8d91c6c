using Native;

namespace Brilato.Core
{
    public static partial class GD
    {
        /// <summary>
        /// Image memory shared by the camera logic and the inspection.
        /// </summary>
        public static class Memory
        {
            /// <summary>
            /// White balance gains per camera, and the second buffer of each that is filled while
            /// the first one is in use. The program allocates them at the stripe size.
            /// </summary>
            public static ExclusiveNativeBuffer[] WhiteBalanceBuffer { get; set; } = new ExclusiveNativeBuffer[StripeCameraSlots];
            public static ExclusiveNativeBuffer[] WhiteBalanceShadowBuffer { get; set; } = new ExclusiveNativeBuffer[StripeCameraSlots];

            /// <summary>
            /// The reference image: the repeats taken as reference, all stripe cameras side by
            /// side; its rows in use are those of one repeat. Null until the program has allocated
            /// it at the stripe size.
            /// </summary>
            public static ExclusiveNativeBuffer mReference { get; set; }
        }
    }
}
