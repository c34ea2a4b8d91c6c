using System;

namespace TubeSystem
{
    /// <summary>
    /// Version of the TubeScan software, stored with every serialized object.
    /// </summary>
    public static class nqTubeScanVersion
    {
        public static Version TubeScanAssemblyVersion { get; } = new Version(TubeScanVersionStruct.TubeScanVersion);

        /// <summary>
        /// The version as shown and logged, with the build's suffix.
        /// </summary>
        public static string TubeScanVersion => TubeScanVersionStruct.TubeScanVersion + TubeScanVersionStruct.TubeScanVersionExtension;

        /// <summary>
        /// The stripe cameras of this version time-stamp every stripe in hardware, so gaps between
        /// stripes show missed triggers.
        /// </summary>
        public static bool HasHardwareCameraTimer => true;
    }
}
