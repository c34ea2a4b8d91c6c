using Native;

namespace Brilato.Core
{
    /// <summary>
    /// The shared image memory (GD.Memory) for the windows.
    /// </summary>
    public class tsMemory
    {
        public static tsMemory Instance { get; } = new tsMemory();

        private tsMemory()
        {
        }

        /// <summary>
        /// GD.Memory.WhiteBalanceBuffer.
        /// </summary>
        public ExclusiveNativeBuffer[] WhiteBalanceBuffer => GD.Memory.WhiteBalanceBuffer;

        /// <summary>
        /// GD.Memory.WhiteBalanceShadowBuffer.
        /// </summary>
        public ExclusiveNativeBuffer[] WhiteBalanceShadowBuffer => GD.Memory.WhiteBalanceShadowBuffer;
    }
}
