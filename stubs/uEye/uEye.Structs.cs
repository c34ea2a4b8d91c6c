// Stand-in for the IDS uEye .NET wrapper: the structures of class uEye that the camera logic
// passes to it. Written from the callers; field names as the callers use them.
using System.Runtime.InteropServices;

public partial class uEye
{
    /// <summary>
    /// Cameras attached to the PC: set dwCount and a uci array of that length to get them.
    /// </summary>
    public struct UEYE_CAMERA_LIST
    {
        public uint dwCount;
        public UEYE_CAMERA_INFO[] uci;
    }

    public struct UEYE_CAMERA_INFO
    {
        public uint dwCameraID;
        public uint dwDeviceID;
        public uint dwSensorID;
        /// <summary>
        /// 1 while a program has the camera open.
        /// </summary>
        public uint dwInUse;
        public string SerNo;
        public string Model;
        public uint dwStatus;
    }

    /// <summary>
    /// Data of the camera's EEPROM.
    /// </summary>
    public struct CAMINFO
    {
        public string SerNo;
        public string id;
        public string Version;
        public string Date;
        public byte Select;
        public byte Type;
    }

    public struct SENSORINFO
    {
        public ushort SensorID;
        public string strSensorName;
        /// <summary>
        /// IS_COLORMODE_BAYER for a colour sensor, IS_COLORMODE_MONOCHROME otherwise.
        /// </summary>
        public byte nColorMode;
        public uint nMaxWidth;
        public uint nMaxHeight;
        public bool bMasterGain;
        public bool bRGain;
        public bool bGGain;
        public bool bBGain;
        public bool bGlobShutter;
        /// <summary>
        /// Pixel size in 1/100 µm.
        /// </summary>
        public ushort wPixelSize;
    }

    /// <summary>
    /// Data of one captured image; u64TimestampDevice counts 0.1 µs steps of the camera clock.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UEYEIMAGEINFO
    {
        public ulong u64TimestampDevice;
        public ulong u64FrameNumber;
        public uint dwImageBuffers;
        public uint dwImageBuffersInUse;
    }

    /// <summary>
    /// Error counters of the capture; adwCapStatusCnt_Detail is indexed by IS_CAP_STATUS_*.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UEYE_CAPTURE_STATUS_INFO
    {
        public uint dwCapStatusCnt_Total;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public uint[] adwCapStatusCnt_Detail;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct IS_RECT
    {
        public int s32X;
        public int s32Y;
        public int s32Width;
        public int s32Height;
    }

    /// <summary>
    /// Function of one GPIO pin: IS_GPIO_* values.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct IO_GPIO_CONFIGURATION
    {
        public uint u32Gpio;
        public uint u32Caps;
        public uint u32Configuration;
    }
}
