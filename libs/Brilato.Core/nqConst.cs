using System;

namespace Brilato.Core
{
    /// <summary>
    /// Constants of the program.
    /// </summary>
    public static class nqConst
    {
        /// <summary>
        /// No camera exposure is set shorter than this.
        /// </summary>
        public static readonly TimeSpan MinimumExposureTime = TimeSpan.FromTicks(100);
    }
}
