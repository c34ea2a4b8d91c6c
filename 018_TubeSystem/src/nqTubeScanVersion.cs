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

        /// <summary>
        /// The uEye camera driver version (major.minor) this program is built and tested with.
        /// </summary>
        public static string VersionMismatchCameraDrivers => "4.90";

        /// <summary>
        /// The version of the uEye API the installed camera driver reports (major.minor.build),
        /// "not installed" when there is no uEye driver.
        /// </summary>
        public static string IdsDllVersionString
        {
            get
            {
                try
                {
                    int version = uEye.GetDLLVersion();
                    return $"{(version >> 24) & 0xFF}.{(version >> 16) & 0xFF}.{version & 0xFFFF}";
                }
                catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException || ex is System.IO.FileNotFoundException)
                {
                    return "not installed";
                }
            }
        }

        /// <summary>
        /// True when an installed uEye driver is of another major.minor version than the program
        /// expects (4.90.3 matches 4.90; no driver is no mismatch).
        /// </summary>
        public static bool HasVersionMismatch => IsMismatch(IdsDllVersionString, VersionMismatchCameraDrivers);

        public static bool IsMismatch(string reported, string expected)
        {
            if (!Version.TryParse(reported, out Version driver))
            {
                return false;
            }
            Version program = Version.Parse(expected);
            return driver.Major != program.Major || driver.Minor != program.Minor;
        }
    }
}
