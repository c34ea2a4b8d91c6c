using System;

namespace TubeSystem
{
    /// <summary>
    /// Version of the TubeScan software, stored with every serialized object.
    /// </summary>
    public static class nqTubeScanVersion
    {
        public static Version TubeScanAssemblyVersion { get; } = new Version(TubeScanVersionStruct.TubeScanVersion);
    }
}
