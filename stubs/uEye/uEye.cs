// Stand-in for the IDS uEye .NET wrapper (global class uEye): the camera list and the functions
// of an opened camera as the camera logic (nqEye) calls them. The PC has one camera attached, a
// plain simulated colour camera (SimulatedCamera).
using System;
using System.Runtime.InteropServices;

public partial class uEye
{
    private SimulatedCamera m_Camera;
    private int m_Handle;

    /// <summary>
    /// Fills the camera list: with list.uci null or too short only dwCount is set, so the caller
    /// can size the array and call again.
    /// </summary>
    public static int GetCameraList(ref UEYE_CAMERA_LIST list)
    {
        var camera = SimulatedCamera.Attached;
        list.dwCount = 1;
        if (list.uci != null && list.uci.Length >= 1)
        {
            list.uci[0] = new UEYE_CAMERA_INFO
            {
                dwCameraID = SimulatedCamera.CameraId,
                dwDeviceID = SimulatedCamera.DeviceId,
                dwSensorID = SimulatedCamera.SensorId,
                dwInUse = camera.InUse ? 1u : 0u,
                SerNo = SimulatedCamera.SerialNumber,
                Model = SimulatedCamera.Model,
                dwStatus = 0
            };
        }

        return IS_SUCCESS;
    }

    /// <summary>
    /// Opens the camera with the given device ID (0: the first free camera).
    /// </summary>
    public int InitCamera(int deviceId, IntPtr hWnd)
    {
        var camera = SimulatedCamera.Attached;
        if (deviceId != 0 && deviceId != SimulatedCamera.DeviceId)
        {
            return IS_CANT_OPEN_DEVICE;
        }

        lock (camera.Sync)
        {
            if (camera.InUse)
            {
                return IS_CANT_OPEN_DEVICE;
            }

            camera.InUse = true;
        }

        m_Camera = camera;
        m_Handle = (int)SimulatedCamera.DeviceId;
        return IS_SUCCESS;
    }

    /// <summary>
    /// Handle of the opened camera, 0 when none is open.
    /// </summary>
    public int CameraHandle => m_Camera == null ? 0 : m_Handle;

    public int ExitCamera()
    {
        return Do(c =>
        {
            c.Close();
            m_Camera = null;
            return IS_SUCCESS;
        });
    }

    /// <summary>
    /// Version of the uEye API (ueye_api.dll): major in bits 24 to 31, minor in bits 16 to 23, build
    /// in bits 0 to 15. The simulated driver is 4.90.0.
    /// </summary>
    public static int GetDLLVersion()
    {
        return (4 << 24) | (90 << 16);
    }

    public int GetCameraInfo(ref CAMINFO info)
    {
        if (m_Camera == null)
        {
            return IS_INVALID_CAMERA_HANDLE;
        }

        info = new CAMINFO { SerNo = SimulatedCamera.SerialNumber, id = "IDS GmbH", Version = "V2.10", Date = "01.06.2015", Select = 1, Type = 0x40 };
        return IS_SUCCESS;
    }

    public int GetSensorInfo(ref SENSORINFO info)
    {
        if (m_Camera == null)
        {
            return IS_INVALID_CAMERA_HANDLE;
        }

        info = new SENSORINFO
        {
            SensorID = SimulatedCamera.SensorId,
            strSensorName = SimulatedCamera.Model,
            nColorMode = IS_COLORMODE_BAYER,
            nMaxWidth = SimulatedCamera.SensorWidth,
            nMaxHeight = SimulatedCamera.SensorHeight,
            bMasterGain = true,
            bRGain = true,
            bGGain = true,
            bBGain = true,
            bGlobShutter = true,
            wPixelSize = 530
        };
        return IS_SUCCESS;
    }

    public int AllocImageMem(int width, int height, int bitsPerPixel, ref IntPtr memory, ref int id)
    {
        IntPtr m = IntPtr.Zero;
        int i = 0;
        int result = Do(c => c.AllocImageMem(width, height, bitsPerPixel, ref m, ref i));
        memory = m;
        id = i;
        return result;
    }

    public int FreeImageMem(IntPtr memory, int id) => Do(c => c.FreeImageMem(memory, id));

    public int AddToSequence(IntPtr memory, int id) => Do(c => c.AddToSequence(memory, id));

    public int ClearSequence() => Do(c => c.ClearSequence());

    /// <summary>
    /// Makes the image memory the one FreezeVideo takes its image into.
    /// </summary>
    public int SetImageMem(IntPtr memory, int id) => Do(c => c.SetImageMem(memory, id));

    /// <summary>
    /// Takes a single image into the active image memory.
    /// </summary>
    public int FreezeVideo(int wait) => Do(c => c.FreezeVideo());

    public int InitImageQueue(int mode) => Do(c => c.InitImageQueue());

    public int ExitImageQueue() => Do(c => c.ExitImageQueue());

    /// <summary>
    /// Starts capturing into the sequence; wait is IS_WAIT or IS_DONT_WAIT.
    /// </summary>
    public int CaptureVideo(int wait) => Do(c => c.CaptureVideo());

    /// <summary>
    /// Stops capturing; mode may hold IS_WAIT and IS_FORCE_VIDEO_STOP.
    /// </summary>
    public int StopLiveVideo(int mode) => Do(c => c.StopLiveVideo());

    public int ForceTrigger() => Do(c => c.ForceTrigger());

    public int WaitForNextImage(int timeout_ms, ref IntPtr memory, ref int id)
    {
        var camera = m_Camera;
        if (camera == null)
        {
            return IS_INVALID_CAMERA_HANDLE;
        }

        lock (camera.Sync)
        {
            return camera.WaitForNextImage(timeout_ms, ref memory, ref id);
        }
    }

    /// <summary>
    /// Gives a locked image memory back to the capture; the memory is found by its pointer.
    /// </summary>
    public int UnlockSeqBuf(int id, IntPtr memory) => Do(c => c.UnlockSeqBuf(memory));

    public int GetImageInfo(int id, ref UEYEIMAGEINFO info, int size)
    {
        if (size != Marshal.SizeOf(typeof(UEYEIMAGEINFO)))
        {
            return IS_INVALID_PARAMETER;
        }

        var result = new UEYEIMAGEINFO();
        int code = Do(c => c.GetImageInfo(id, ref result));
        info = result;
        return code;
    }

    public int SetExternalTrigger(int mode)
    {
        if (mode != IS_SET_TRIGGER_OFF && mode != IS_SET_TRIGGER_HI_LO && mode != IS_SET_TRIGGER_LO_HI && mode != IS_SET_TRIGGER_SOFTWARE)
        {
            return IS_INVALID_PARAMETER;
        }

        return Do(c => { c.TriggerMode = mode; return IS_SUCCESS; });
    }

    public int SetTriggerDelay(int delay_us) => Do(c => { c.TriggerDelay_us = Math.Max(0, delay_us); return IS_SUCCESS; });

    /// <summary>
    /// Time the camera waits for a trigger, in 10 ms steps.
    /// </summary>
    public int SetTriggerTimeout(uint timeout_10ms) => Do(c => { c.TriggerTimeout_10ms = timeout_10ms; return IS_SUCCESS; });

    public int SetAOI(int x, int y, int width, int height) => Do(c => c.SetAoi(x, y, width, height));

    public int GetAOI(ref int x, ref int y, ref int width, ref int height)
    {
        var camera = m_Camera;
        if (camera == null)
        {
            return IS_INVALID_CAMERA_HANDLE;
        }

        lock (camera.Sync)
        {
            x = camera.AoiX;
            y = camera.AoiY;
            width = camera.AoiWidth;
            height = camera.AoiHeight;
        }

        return IS_SUCCESS;
    }

    public int SetColorMode(int mode)
    {
        if (mode != IS_CM_BGR8_PACKED && mode != IS_CM_BGRA8_PACKED && mode != IS_CM_MONO8)
        {
            return IS_INVALID_PARAMETER;
        }

        return Do(c => { c.ColorMode = mode; return IS_SUCCESS; });
    }

    public int SetColorConverter(int colorMode, int convertMode) => Do(c => c.SetColorConverter(colorMode, convertMode));

    public int GetColorConverter(int colorMode, ref int current, ref int defaultMode, ref int supported)
    {
        int mode = 0;
        int result = Do(c => { mode = c.GetColorConverter(colorMode); return IS_SUCCESS; });
        current = mode;
        defaultMode = SimulatedCamera.DefaultConverter;
        supported = SimulatedCamera.SupportedConverters;
        return result;
    }

    /// <summary>
    /// Gains from 0 to 100; IS_IGNORE_PARAMETER keeps a value.
    /// </summary>
    public int SetHardwareGain(int master, int red, int green, int blue)
    {
        bool InRange(int v) => v == IS_IGNORE_PARAMETER || (v >= 0 && v <= 100);
        if (!InRange(master) || !InRange(red) || !InRange(green) || !InRange(blue))
        {
            return IS_INVALID_PARAMETER;
        }

        return Do(c =>
        {
            if (master != IS_IGNORE_PARAMETER) c.MasterGain = master;
            if (red != IS_IGNORE_PARAMETER) c.RedGain = red;
            if (green != IS_IGNORE_PARAMETER) c.GreenGain = green;
            if (blue != IS_IGNORE_PARAMETER) c.BlueGain = blue;
            return IS_SUCCESS;
        });
    }

    public int SetGainBoost(bool enable) => Do(c => { c.GainBoost = enable; return IS_SUCCESS; });

    /// <summary>
    /// Colour saturation of the U and V channels, 0 to 200 (100 leaves the colours).
    /// </summary>
    public int SetSaturation(int u, int v)
    {
        if (u < 0 || u > 200 || v < 0 || v > 200)
        {
            return IS_INVALID_PARAMETER;
        }

        return Do(c => { c.SaturationU = u; c.SaturationV = v; return IS_SUCCESS; });
    }

    /// <summary>
    /// IS_SET_ROP_MIRROR_LEFTRIGHT or IS_SET_ROP_MIRROR_UPDOWN, switched on by param 1.
    /// </summary>
    public int SetRopEffect(int effect, int param, int reserved)
    {
        return Do(c =>
        {
            switch (effect)
            {
                case IS_SET_ROP_MIRROR_LEFTRIGHT: c.MirrorLeftRight = param != 0; return IS_SUCCESS;
                case IS_SET_ROP_MIRROR_UPDOWN: c.MirrorUpDown = param != 0; return IS_SUCCESS;
                default: return IS_INVALID_PARAMETER;
            }
        });
    }

    public int SetFrameRate(double fps, ref double newFps)
    {
        double set = 0;
        int result = Do(c => { set = c.SetFrameRate(fps); return IS_SUCCESS; });
        newFps = set;
        return result;
    }

    public int SetExposureTime(double exposure_ms, ref double newExposure_ms)
    {
        double set = 0;
        int result = Do(c => { set = c.SetExposure(exposure_ms); return IS_SUCCESS; });
        newExposure_ms = set;
        return result;
    }

    public int GetExposureTime(ref double exposure_ms)
    {
        double value = 0;
        int result = Do(c => { value = c.Exposure_ms; return IS_SUCCESS; });
        exposure_ms = value;
        return result;
    }

    /// <summary>
    /// Flash output of the camera: delay after the trigger and duration, in µs.
    /// </summary>
    public int SetFlashParams(int delay_us, uint duration_us) => Do(c => { c.FlashDelay_us = delay_us; c.FlashDuration_us = duration_us; return IS_SUCCESS; });

    /// <summary>
    /// Pixel clock in MHz.
    /// </summary>
    public int SetPixelClock(uint mhz) => Do(c => c.SetPixelClock(mhz));

    public int GetPixelClock(ref uint mhz)
    {
        uint value = 0;
        int result = Do(c => { value = (uint)c.PixelClock; return IS_SUCCESS; });
        mhz = value;
        return result;
    }

    public int SetBlackLevelOffset(int offset)
    {
        if (offset < 0 || offset > 255)
        {
            return IS_INVALID_PARAMETER;
        }

        return Do(c => { c.BlackLevelOffset = offset; return IS_SUCCESS; });
    }

    public int GetBlackLevelOffset(ref int offset)
    {
        int value = 0;
        int result = Do(c => { value = c.BlackLevelOffset; return IS_SUCCESS; });
        offset = value;
        return result;
    }

    public int SetBlackLevelMode(bool auto) => Do(c => { c.BlackLevelAuto = auto; return IS_SUCCESS; });

    public int GetBlackLevelMode(ref bool auto)
    {
        bool value = false;
        int result = Do(c => { value = c.BlackLevelAuto; return IS_SUCCESS; });
        auto = value;
        return result;
    }

    public int GetBlackLevelDefaultOffset(ref int offset)
    {
        offset = SimulatedCamera.DefaultBlackLevelOffset;
        return m_Camera == null ? IS_INVALID_CAMERA_HANDLE : IS_SUCCESS;
    }

    /// <summary>
    /// The camera can switch its black level between automatic and manual.
    /// </summary>
    public int GetBlackLevelAutoCapability(ref bool canSwitch)
    {
        canSwitch = true;
        return m_Camera == null ? IS_INVALID_CAMERA_HANDLE : IS_SUCCESS;
    }

    public int SetEdgeEnhancement(uint value) => Do(c => { c.EdgeEnhancement = value; return IS_SUCCESS; });

    /// <summary>
    /// Overflow compensation at the start of the exposure of the e2v sensor.
    /// </summary>
    public int SetSensorOverflowCompensation(bool enable) => Do(c => { c.OverflowCompensation = enable; return IS_SUCCESS; });

    /// <summary>
    /// 0: global shutter, 1: global shutter with the exposure time of the camera.
    /// </summary>
    public int SetShutterMode(uint mode) => mode > 1 ? IS_INVALID_PARAMETER : Do(c => { c.ShutterMode = mode; return IS_SUCCESS; });

    public int GetShutterMode(ref uint mode)
    {
        uint value = 0;
        int result = Do(c => { value = c.ShutterMode; return IS_SUCCESS; });
        mode = value;
        return result;
    }

    public int GetCaptureStatus(ref UEYE_CAPTURE_STATUS_INFO info)
    {
        var value = new UEYE_CAPTURE_STATUS_INFO();
        int result = Do(c => { c.GetCaptureStatus(ref value); return IS_SUCCESS; });
        info = value;
        return result;
    }

    public int ResetCaptureStatus() => Do(c => { c.ResetCaptureStatus(); return IS_SUCCESS; });

    public int SetGpioConfiguration(uint gpio, uint configuration) => Do(c => { c.SetGpioConfiguration(gpio, configuration); return IS_SUCCESS; });

    public int GetGpioConfiguration(uint gpio, ref uint configuration)
    {
        uint value = 0;
        int result = Do(c => { value = c.GetGpioConfiguration(gpio); return IS_SUCCESS; });
        configuration = value;
        return result;
    }

    /// <summary>
    /// Writes length bytes of data to a register of a device on the camera's I2C bus;
    /// registerAddress -1 addresses the device without a register.
    /// </summary>
    public int WriteI2C(int deviceAddress, int registerAddress, byte[] data, int length)
    {
        if (data == null || length < 0 || length > data.Length || deviceAddress < 0 || deviceAddress > 0xFF)
        {
            return IS_INVALID_PARAMETER;
        }

        return Do(c => { c.WriteI2C(deviceAddress, registerAddress, data, length); return IS_SUCCESS; });
    }

    public int ReadI2C(int deviceAddress, int registerAddress, byte[] data, int length)
    {
        if (data == null || length < 0 || length > data.Length || deviceAddress < 0 || deviceAddress > 0xFF)
        {
            return IS_INVALID_PARAMETER;
        }

        return Do(c => { c.ReadI2C(deviceAddress, registerAddress, data, length); return IS_SUCCESS; });
    }

    public int SaveParameters(string fileName) => Do(c => c.SaveParameters(fileName));

    public int LoadParameters(string fileName) => Do(c => c.LoadParameters(fileName));

    private int Do(Func<SimulatedCamera, int> action)
    {
        var camera = m_Camera;
        if (camera == null)
        {
            return IS_INVALID_CAMERA_HANDLE;
        }

        lock (camera.Sync)
        {
            return action(camera);
        }
    }
}
