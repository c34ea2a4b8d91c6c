// Stand-in for Matrix Vision's native mvDeviceManager driver: error codes of the simulated driver.
namespace mvDeviceManager
{
    /// <summary>
    /// Result codes the simulated driver returns; 0 is success, errors are negative. The .NET
    /// API's TDMR_ERROR uses the same numbers.
    /// </summary>
    public static class ErrorCodes
    {
        public const int NoError = 0;
        public const int DeviceNotFound = -2100;
        public const int InvalidParameter = -2108;
        public const int FileAccessError = -2109;
        public const int InvalidRequestNumber = -2111;
        public const int WaitForRequestFailed = -2119;
        public const int RequestCantBeUnlocked = -2120;
        public const int NoFreeRequestAvailable = -2123;
        public const int RequestAlreadyInUse = -2124;
        public const int RequestBufferTooSmall = -2125;
        public const int DeviceNotOpen = -2126;
        public const int InvalidSettingFile = -2127;
        public const int NotWritable = -2031;
        public const int ValueOutOfRange = -2032;
        public const int InvalidValue = -2033;
        public const int ComponentNotFound = -2034;
    }
}
