// Stand-in for Matrix Vision's mvIMPACT Acquire .NET API: the enumerations the plug-in uses.
namespace mv.impact.acquire
{
    /// <summary>Boolean value of a device property.</summary>
    public enum TBoolean
    {
        bFalse = 0,
        bTrue = 1
    }

    /// <summary>Result codes of driver calls; 0 is success, errors are negative.</summary>
    public enum TDMR_ERROR
    {
        DMR_NO_ERROR = mvDeviceManager.ErrorCodes.NoError,
        DMR_DEV_NOT_FOUND = mvDeviceManager.ErrorCodes.DeviceNotFound,
        DMR_INVALID_PARAMETER = mvDeviceManager.ErrorCodes.InvalidParameter,
        DMR_FILE_ACCESS_ERROR = mvDeviceManager.ErrorCodes.FileAccessError,
        DMR_INVALID_SETTING_FILE = mvDeviceManager.ErrorCodes.InvalidSettingFile,
        DEV_INVALID_REQUEST_NUMBER = mvDeviceManager.ErrorCodes.InvalidRequestNumber,
        DEV_WAIT_FOR_REQUEST_FAILED = mvDeviceManager.ErrorCodes.WaitForRequestFailed,
        DEV_REQUEST_CANT_BE_UNLOCKED = mvDeviceManager.ErrorCodes.RequestCantBeUnlocked,
        DEV_NO_FREE_REQUEST_AVAILABLE = mvDeviceManager.ErrorCodes.NoFreeRequestAvailable,
        DEV_REQUEST_ALREADY_IN_USE = mvDeviceManager.ErrorCodes.RequestAlreadyInUse,
        DEV_REQUEST_BUFFER_TOO_SMALL = mvDeviceManager.ErrorCodes.RequestBufferTooSmall,
        DEV_NOT_OPEN = mvDeviceManager.ErrorCodes.DeviceNotOpen,
        PROPHANDLING_NOT_WRITABLE = mvDeviceManager.ErrorCodes.NotWritable,
        PROPHANDLING_VALUE_OUT_OF_RANGE = mvDeviceManager.ErrorCodes.ValueOutOfRange,
        PROPHANDLING_INVALID_VALUE = mvDeviceManager.ErrorCodes.InvalidValue,
        PROPHANDLING_COMPONENT_NOT_FOUND = mvDeviceManager.ErrorCodes.ComponentNotFound
    }

    /// <summary>Whether a device is attached.</summary>
    public enum TDeviceState
    {
        dsAbsent = 0,
        dsPresent = 1,
        dsInitializing = 2,
        dsUnreachable = 3,
        dsPowerDown = 4
    }

    /// <summary>Host-side Bayer demosaicing algorithm.</summary>
    public enum TBayerConversionMode
    {
        bcmLinearInterpolation = 0,
        bcmAdaptiveEdgeSensing = 1,
        bcmAuto = 2,
        bcmAdaptiveEdgeSensingPlus = 5,
        bcmAdaptiveHomogeneityDirected = 6
    }

    /// <summary>Driver-side mirroring; the two directions combine as flags.</summary>
    public enum TMirrorMode
    {
        mmOff = 0,
        mmTopDown = 1,
        mmLeftRight = 2,
        mmTopDownAndLeftRight = 3
    }

    /// <summary>Values of the GenICam TriggerMode enumeration.</summary>
    public enum TriggerMode
    {
        itmOff = 0,
        itmOn = 1
    }

    /// <summary>What the driver's image processing optimises for.</summary>
    public enum TImageProcessingOptimization
    {
        ipoMaximizeSpeed = 0,
        ipoMinimizeMemoryUsage = 1
    }

    /// <summary>Whether every image or only the latest one is processed.</summary>
    public enum TImageProcessingMode
    {
        ipmDefault = 0,
        ipmProcessLatestOnly = 1
    }

    /// <summary>Where a setting is stored or loaded from.</summary>
    public enum TStorageFlag
    {
        sfFile = 0x1
    }

    /// <summary>Where a request is in its cycle.</summary>
    public enum TRequestState
    {
        rsIdle = 0,
        rsWaiting = 1,
        rsCapturing = 2,
        rsReady = 3
    }

    /// <summary>Pixel format the driver delivers into the requests.</summary>
    public enum TImageDestinationPixelFormat
    {
        idpfAuto = 0,
        idpfMono8 = 1,
        idpfRGBx888Packed = 2
    }
}
