// Stand-in for the IDS uEye .NET wrapper: the constants of class uEye the camera logic uses.
// Return codes, modes and command codes of the wrapper's functions.
public partial class uEye
{
    // Return codes
    public const int IS_NO_SUCCESS = -1;
    public const int IS_SUCCESS = 0;
    public const int IS_INVALID_CAMERA_HANDLE = 1;
    public const int IS_IO_REQUEST_FAILED = 2;
    public const int IS_CANT_OPEN_DEVICE = 3;
    public const int IS_CANT_COMMUNICATE_WITH_DRIVER = 4;
    public const int IS_INVALID_MEMORY_POINTER = 49;
    public const int IS_TIMED_OUT = 122;
    public const int IS_INVALID_PARAMETER = 125;
    public const int IS_CAPTURE_STATUS = 143;

    // Waiting of the capture functions
    public const int IS_DONT_WAIT = 0;
    public const int IS_WAIT = 1;
    public const int IS_FORCE_VIDEO_STOP = 0x4000;
    public const int IS_IGNORE_PARAMETER = -1;

    // Trigger modes
    public const int IS_SET_TRIGGER_OFF = 0;
    public const int IS_SET_TRIGGER_HI_LO = 1;
    public const int IS_SET_TRIGGER_LO_HI = 2;
    public const int IS_SET_TRIGGER_SOFTWARE = 8;

    // Colour modes of the image memory
    public const int IS_CM_BGRA8_PACKED = 0;
    public const int IS_CM_BGR8_PACKED = 1;
    public const int IS_CM_MONO8 = 6;

    // Sensor colour
    public const byte IS_COLORMODE_MONOCHROME = 1;
    public const byte IS_COLORMODE_BAYER = 2;

    // Colour converters (bit mask of the supported ones)
    public const int IS_CONV_MODE_NONE = 0;
    public const int IS_CONV_MODE_SOFTWARE = 1;
    public const int IS_CONV_MODE_SOFTWARE_3X3 = 2;
    public const int IS_CONV_MODE_SOFTWARE_5X5 = 4;
    public const int IS_CONV_MODE_HARDWARE_3X3 = 8;
    public const int IS_CONV_MODE_OPENCL_3X3 = 0x20;
    public const int IS_CONV_MODE_OPENCL_5X5 = 0x40;
    public const int IS_CONV_MODE_JPEG = 0x100;

    // Raster operations
    public const int IS_SET_ROP_MIRROR_UPDOWN = 8;
    public const int IS_SET_ROP_MIRROR_LEFTRIGHT = 0x20;

    // Commands of AOI, Exposure, PixelClock, CaptureStatus and IO
    public const uint IS_AOI_IMAGE_SET_AOI = 1;
    public const uint IS_AOI_IMAGE_GET_AOI = 2;
    public const uint IS_EXPOSURE_CMD_GET_EXPOSURE = 7;
    public const uint IS_EXPOSURE_CMD_SET_EXPOSURE = 12;
    public const uint IS_PIXELCLOCK_CMD_GET = 6;
    public const uint IS_PIXELCLOCK_CMD_SET = 7;
    public const uint IS_CAPTURE_STATUS_INFO_CMD_RESET = 1;
    public const uint IS_CAPTURE_STATUS_INFO_CMD_GET = 2;
    public const uint IS_IO_CMD_GPIOS_GET_CONFIGURATION = 6;
    public const uint IS_IO_CMD_GPIOS_SET_CONFIGURATION = 7;

    // GPIO pins and their functions
    public const uint IO_GPIO_1 = 1;
    public const uint IO_GPIO_2 = 2;
    public const uint IS_GPIO_INPUT = 1;
    public const uint IS_GPIO_OUTPUT = 2;
    public const uint IS_GPIO_I2C = 0x40;

    // Indices of UEYE_CAPTURE_STATUS_INFO.adwCapStatusCnt_Detail
    public const int IS_CAP_STATUS_API_NO_DEST_MEM = 0xa2;
    public const int IS_CAP_STATUS_API_IMAGE_LOCKED = 0xa5;
    public const int IS_CAP_STATUS_DRV_OUT_OF_BUFFERS = 0xb2;
    public const int IS_CAP_STATUS_DRV_DEVICE_NOT_READY = 0xb4;
    public const int IS_CAP_STATUS_USB_TRANSFER_FAILED = 0xc7;
    public const int IS_CAP_STATUS_DEV_TIMEOUT = 0xd6;
    public const int IS_CAP_STATUS_ETH_BUFFER_OVERRUN = 0xe4;
    public const int IS_CAP_STATUS_ETH_MISSED_IMAGES = 0xe5;
}
