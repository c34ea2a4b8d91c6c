// Stand-in for the IDS uEye .NET wrapper: the one camera the stand-in reports as attached, a
// plain simulated colour camera. It captures a test pattern at its frame rate (free run and
// hardware trigger) or on ForceTrigger (software trigger), into the image memories of its
// sequence, and keeps the values written to its I2C bus.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

internal sealed class SimulatedCamera
{
    public const int SensorWidth = 1280;
    public const int SensorHeight = 1024;
    public const uint DeviceId = 1;
    public const uint CameraId = 1;
    public const ushort SensorId = 0x0090;
    public const string SerialNumber = "4103012345";
    public const string Model = "UI124xLE-C";

    private const double MinPixelClock = 5, MaxPixelClock = 43;
    private const int LineOverhead = 100, FrameOverhead = 30;

    /// <summary>
    /// The camera attached to this PC.
    /// </summary>
    public static readonly SimulatedCamera Attached = new SimulatedCamera();

    public readonly object Sync = new object();
    private readonly Stopwatch m_Clock = Stopwatch.StartNew();
    private readonly Dictionary<int, ImageMemory> m_Memories = new Dictionary<int, ImageMemory>();
    private readonly List<int> m_Sequence = new List<int>();
    private readonly Dictionary<(int, int), byte[]> m_I2cBus = new Dictionary<(int, int), byte[]>();
    private readonly Dictionary<uint, uint> m_Gpios = new Dictionary<uint, uint>();
    private readonly Dictionary<int, int> m_ColorConverters = new Dictionary<int, int>();
    private readonly uint[] m_CaptureStatus = new uint[256];
    private int m_NextMemoryId = 1;
    private int m_ActiveMemoryId;
    private int m_LastSequenceIndex = -1;
    private bool m_QueueInitialized;
    private bool m_Capturing;
    private double m_LastFrameTime_us;
    private readonly Queue<double> m_Triggers = new Queue<double>();
    private ulong m_FrameNumber;

    private class ImageMemory
    {
        public IntPtr Pointer;
        public int Width, Height, Bits;
        public bool Locked;
        public uEye.UEYEIMAGEINFO Info;
    }

    public bool InUse { get; set; }

    // Settings
    public int AoiX, AoiY, AoiWidth = SensorWidth, AoiHeight = SensorHeight;
    public int ColorMode = uEye.IS_CM_BGR8_PACKED;
    public bool MirrorLeftRight, MirrorUpDown;
    public int MasterGain, RedGain = 50, GreenGain = 50, BlueGain = 50;
    public bool GainBoost;
    public int SaturationU = 100, SaturationV = 100;
    public double PixelClock = 30;
    public double FrameRate = 25;
    public double Exposure_ms = 10;
    public int FlashDelay_us;
    public uint FlashDuration_us;
    public int TriggerMode = uEye.IS_SET_TRIGGER_OFF;
    public int TriggerDelay_us;
    public uint TriggerTimeout_10ms;
    public int BlackLevelOffset = DefaultBlackLevelOffset;
    public bool BlackLevelAuto = true;
    public const int DefaultBlackLevelOffset = 10;
    public uint EdgeEnhancement;
    public bool OverflowCompensation;
    public uint ShutterMode;

    private double Now_us => m_Clock.ElapsedTicks * 1e6 / Stopwatch.Frequency;

    /// <summary>
    /// Highest frame rate at the current pixel clock and AOI.
    /// </summary>
    public double MaxFrameRate => PixelClock * 1e6 / ((double)(AoiWidth + LineOverhead) * (AoiHeight + FrameOverhead));

    public int SetPixelClock(double mhz)
    {
        if (mhz < MinPixelClock || mhz > MaxPixelClock)
        {
            return uEye.IS_INVALID_PARAMETER;
        }

        PixelClock = mhz;
        FrameRate = Math.Min(FrameRate, MaxFrameRate);
        return uEye.IS_SUCCESS;
    }

    public double SetFrameRate(double fps)
    {
        FrameRate = Math.Max(0.5, Math.Min(fps, MaxFrameRate));
        Exposure_ms = Math.Min(Exposure_ms, 1000.0 / FrameRate);
        return FrameRate;
    }

    public double SetExposure(double ms)
    {
        Exposure_ms = Math.Max(0.01, Math.Min(ms, 1000.0 / FrameRate));
        return Exposure_ms;
    }

    /// <summary>
    /// Sets the AOI; the position and size go in steps of two pixels and stay on the sensor.
    /// </summary>
    public int SetAoi(int x, int y, int width, int height)
    {
        width &= ~1;
        height &= ~1;
        if (width < 16 || height < 2 || x < 0 || y < 0 || x + width > SensorWidth || y + height > SensorHeight)
        {
            return uEye.IS_INVALID_PARAMETER;
        }

        AoiX = x & ~1;
        AoiY = y & ~1;
        AoiWidth = width;
        AoiHeight = height;
        FrameRate = Math.Min(FrameRate, MaxFrameRate);
        return uEye.IS_SUCCESS;
    }

    /// <summary>
    /// Only 8, 24 and 32 bits per pixel are accepted here, and any other depth gives
    /// IS_INVALID_PARAMETER. The real uEye allocation also takes other depths, such as 16 bits for
    /// 16-bit mono or packed colour modes.
    /// </summary>
    public int AllocImageMem(int width, int height, int bits, ref IntPtr memory, ref int id)
    {
        if (width <= 0 || height <= 0 || (bits != 8 && bits != 24 && bits != 32))
        {
            return uEye.IS_INVALID_PARAMETER;
        }

        var image = new ImageMemory { Width = width, Height = height, Bits = bits };
        long size = (long)width * height * bits / 8;
        image.Pointer = Marshal.AllocHGlobal(new IntPtr(size));
        id = m_NextMemoryId++;
        memory = image.Pointer;
        m_Memories.Add(id, image);
        return uEye.IS_SUCCESS;
    }

    public int FreeImageMem(IntPtr memory, int id)
    {
        if (!m_Memories.TryGetValue(id, out var image) || image.Pointer != memory)
        {
            return uEye.IS_INVALID_MEMORY_POINTER;
        }

        m_Sequence.Remove(id);
        m_Memories.Remove(id);
        Marshal.FreeHGlobal(image.Pointer);
        return uEye.IS_SUCCESS;
    }

    public int AddToSequence(IntPtr memory, int id)
    {
        if (!m_Memories.TryGetValue(id, out var image) || image.Pointer != memory)
        {
            return uEye.IS_INVALID_MEMORY_POINTER;
        }

        m_Sequence.Add(id);
        return uEye.IS_SUCCESS;
    }

    public int SetImageMem(IntPtr memory, int id)
    {
        if (!m_Memories.TryGetValue(id, out var image) || image.Pointer != memory)
        {
            return uEye.IS_INVALID_MEMORY_POINTER;
        }

        m_ActiveMemoryId = id;
        return uEye.IS_SUCCESS;
    }

    /// <summary>
    /// Takes one image into the active image memory at once.
    /// </summary>
    public int FreezeVideo()
    {
        // This call takes no wait argument and waits for no exposure: the pattern is drawn at
        // once. The real FreezeVideo takes a wait mode and can block until the exposure and
        // transfer of the frame are done.
        if (!m_Memories.TryGetValue(m_ActiveMemoryId, out var image))
        {
            return uEye.IS_INVALID_MEMORY_POINTER;
        }

        m_FrameNumber++;
        Draw(image);
        image.Info = new uEye.UEYEIMAGEINFO { u64TimestampDevice = (ulong)(Now_us * 10), u64FrameNumber = m_FrameNumber };
        return uEye.IS_SUCCESS;
    }

    public int ClearSequence()
    {
        m_Sequence.Clear();
        m_LastSequenceIndex = -1;
        return uEye.IS_SUCCESS;
    }

    public int InitImageQueue()
    {
        if (m_Sequence.Count == 0)
        {
            return uEye.IS_NO_SUCCESS;
        }

        m_QueueInitialized = true;
        return uEye.IS_SUCCESS;
    }

    public int ExitImageQueue()
    {
        m_QueueInitialized = false;
        foreach (var image in m_Memories.Values)
        {
            image.Locked = false;
        }

        return uEye.IS_SUCCESS;
    }

    public int CaptureVideo()
    {
        if (m_Sequence.Count == 0)
        {
            return uEye.IS_NO_SUCCESS;
        }

        m_Capturing = true;
        m_LastFrameTime_us = Now_us;
        m_Triggers.Clear();
        Monitor.PulseAll(Sync);
        return uEye.IS_SUCCESS;
    }

    public int StopLiveVideo()
    {
        m_Capturing = false;
        m_Triggers.Clear();
        Monitor.PulseAll(Sync);
        return uEye.IS_SUCCESS;
    }

    public int ForceTrigger()
    {
        if (!m_Capturing || TriggerMode != uEye.IS_SET_TRIGGER_SOFTWARE)
        {
            return uEye.IS_NO_SUCCESS;
        }

        m_Triggers.Enqueue(Now_us + TriggerDelay_us);
        Monitor.PulseAll(Sync);
        return uEye.IS_SUCCESS;
    }

    /// <summary>
    /// Waits for the next image of the capture, at most timeout_ms; the image stays locked until
    /// UnlockSeqBuf. Frames that found no free memory are counted in the capture status and
    /// reported once by IS_CAPTURE_STATUS. Call with Sync held.
    /// </summary>
    public int WaitForNextImage(int timeout_ms, ref IntPtr memory, ref int id)
    {
        if (!m_QueueInitialized)
        {
            return uEye.IS_NO_SUCCESS;
        }

        double deadline = Now_us + timeout_ms * 1000.0;
        while (true)
        {
            double due = NextFrameTime();
            double now = Now_us;
            if (due > deadline)
            {
                if (now >= deadline)
                {
                    return uEye.IS_TIMED_OUT;
                }

                Monitor.Wait(Sync, TimeSpan.FromMilliseconds(Math.Max(1, (deadline - now) / 1000.0)));
                continue;
            }

            if (due > now)
            {
                // Woken early by a trigger or a stop, the next frame is worked out again.
                Monitor.Wait(Sync, TimeSpan.FromMilliseconds(Math.Max(1, (due - now) / 1000.0)));
                if (NextFrameTime() != due || Now_us < due)
                {
                    continue;
                }
            }

            return DeliverFrame(due, ref memory, ref id);
        }
    }

    /// <summary>
    /// The hardware trigger mode reads no trigger input here. Frames simply follow the frame rate,
    /// with the trigger delay added. A real camera in that mode captures only when an edge arrives
    /// at its trigger input, so a program waiting for external triggers still gets frames from this
    /// stub.
    /// </summary>
    private double NextFrameTime()
    {
        if (!m_Capturing)
        {
            return double.MaxValue;
        }

        if (TriggerMode == uEye.IS_SET_TRIGGER_SOFTWARE)
        {
            return m_Triggers.Count > 0 ? m_Triggers.Peek() : double.MaxValue;
        }

        // Free run, and the hardware trigger at the rate of the frame rate.
        return m_LastFrameTime_us + 1e6 / FrameRate + (TriggerMode == uEye.IS_SET_TRIGGER_OFF ? 0 : TriggerDelay_us);
    }

    private int DeliverFrame(double due, ref IntPtr memory, ref int id)
    {
        if (TriggerMode == uEye.IS_SET_TRIGGER_SOFTWARE)
        {
            m_Triggers.Dequeue();
        }
        else
        {
            // Frames captured while nobody waited stand in the queue; more than there are free
            // memories were lost.
            double period = 1e6 / FrameRate;
            int waiting = (int)Math.Floor((Now_us - due) / period);
            int free = m_Sequence.Count(s => !m_Memories[s].Locked);
            if (waiting > free)
            {
                int lost = waiting - free;
                m_FrameNumber += (ulong)lost;
                m_LastFrameTime_us = due + (lost - 1) * period;
                CountCaptureError(uEye.IS_CAP_STATUS_API_NO_DEST_MEM, lost);
                return uEye.IS_CAPTURE_STATUS;
            }
        }

        m_LastFrameTime_us = due;
        m_FrameNumber++;
        ImageMemory image = null;
        for (int i = 1; i <= m_Sequence.Count; i++)
        {
            int index = (m_LastSequenceIndex + i) % m_Sequence.Count;
            var candidate = m_Memories[m_Sequence[index]];
            if (!candidate.Locked)
            {
                image = candidate;
                m_LastSequenceIndex = index;
                break;
            }
        }

        if (image == null)
        {
            CountCaptureError(uEye.IS_CAP_STATUS_API_NO_DEST_MEM, 1);
            return uEye.IS_CAPTURE_STATUS;
        }

        Draw(image);
        image.Locked = true;
        image.Info = new uEye.UEYEIMAGEINFO
        {
            u64TimestampDevice = (ulong)(due * 10),
            u64FrameNumber = m_FrameNumber,
            dwImageBuffers = (uint)m_Sequence.Count,
            dwImageBuffersInUse = (uint)m_Sequence.Count(s => m_Memories[s].Locked)
        };
        memory = image.Pointer;
        id = m_Memories.First(m => m.Value == image).Key;
        return uEye.IS_SUCCESS;
    }

    private void CountCaptureError(int status, int count)
    {
        m_CaptureStatus[status] += (uint)count;
    }

    /// <summary>
    /// The test pattern: blue rises along the sensor columns, green along the rows, red with
    /// both and the frame number; gain and black level brighten it.
    /// </summary>
    private unsafe void Draw(ImageMemory image)
    {
        // Exposure time, colour mode, the red, green and blue gains, saturation and the chosen
        // colour converter never change the pattern. On a real camera these settings change the
        // image it delivers. Only the master gain, gain boost, black level, AOI and mirroring are
        // applied here.
        int bytesPerPixel = image.Bits / 8;
        int rows = Math.Min(AoiHeight, image.Height);
        int columns = Math.Min(AoiWidth, image.Width);
        double gain = (1 + MasterGain / 100.0) * (GainBoost ? 2 : 1);
        int black = BlackLevelAuto ? DefaultBlackLevelOffset : BlackLevelOffset;
        byte* start = (byte*)image.Pointer.ToPointer();
        for (int row = 0; row < rows; row++)
        {
            int y = AoiY + (MirrorUpDown ? AoiHeight - 1 - row : row);
            byte* pixel = start + (long)row * image.Width * bytesPerPixel;
            for (int column = 0; column < columns; column++)
            {
                int x = AoiX + (MirrorLeftRight ? AoiWidth - 1 - column : column);
                byte b = Level(x, gain, black);
                byte g = Level(y, gain, black);
                byte r = Level(x + y + (int)m_FrameNumber, gain, black);
                if (bytesPerPixel == 1)
                {
                    pixel[0] = (byte)((b + g + r) / 3);
                }
                else
                {
                    pixel[0] = b;
                    pixel[1] = g;
                    pixel[2] = r;
                    if (bytesPerPixel == 4)
                    {
                        pixel[3] = 0xFF;
                    }
                }

                pixel += bytesPerPixel;
            }
        }
    }

    private static byte Level(int value, double gain, int black)
    {
        return (byte)Math.Min(255, (value & 0xFF) * gain + black);
    }

    public int UnlockSeqBuf(IntPtr memory)
    {
        var image = m_Memories.Values.FirstOrDefault(m => m.Pointer == memory);
        if (image == null)
        {
            return uEye.IS_INVALID_MEMORY_POINTER;
        }

        image.Locked = false;
        Monitor.PulseAll(Sync);
        return uEye.IS_SUCCESS;
    }

    public int GetImageInfo(int id, ref uEye.UEYEIMAGEINFO info)
    {
        if (!m_Memories.TryGetValue(id, out var image))
        {
            return uEye.IS_INVALID_PARAMETER;
        }

        info = image.Info;
        return uEye.IS_SUCCESS;
    }

    public void GetCaptureStatus(ref uEye.UEYE_CAPTURE_STATUS_INFO info)
    {
        info.adwCapStatusCnt_Detail = (uint[])m_CaptureStatus.Clone();
        info.dwCapStatusCnt_Total = (uint)m_CaptureStatus.Sum(c => (long)c);
    }

    public void ResetCaptureStatus()
    {
        Array.Clear(m_CaptureStatus, 0, m_CaptureStatus.Length);
    }

    public int SetColorConverter(int colorMode, int convertMode)
    {
        if ((SupportedConverters & convertMode) != convertMode || convertMode == uEye.IS_CONV_MODE_NONE)
        {
            return uEye.IS_INVALID_PARAMETER;
        }

        m_ColorConverters[colorMode] = convertMode;
        return uEye.IS_SUCCESS;
    }

    public const int SupportedConverters = uEye.IS_CONV_MODE_SOFTWARE_3X3 | uEye.IS_CONV_MODE_SOFTWARE_5X5 | uEye.IS_CONV_MODE_HARDWARE_3X3;
    public const int DefaultConverter = uEye.IS_CONV_MODE_SOFTWARE_3X3;

    public int GetColorConverter(int colorMode)
    {
        return m_ColorConverters.TryGetValue(colorMode, out int mode) ? mode : DefaultConverter;
    }

    /// <summary>
    /// Writes only go into a table keyed by device and register address, and ReadI2C gives them
    /// back. The real call sends the bytes over the camera's I2C bus to the addressed device, whose
    /// register contents need not read back as written.
    /// </summary>
    public void WriteI2C(int deviceAddress, int registerAddress, byte[] data, int length)
    {
        var copy = new byte[length];
        Array.Copy(data, copy, length);
        m_I2cBus[(deviceAddress, registerAddress)] = copy;
    }

    /// <summary>
    /// Reads what was last written to the register; a register never written reads as zeros.
    /// </summary>
    public void ReadI2C(int deviceAddress, int registerAddress, byte[] data, int length)
    {
        Array.Clear(data, 0, length);
        if (m_I2cBus.TryGetValue((deviceAddress, registerAddress), out var stored))
        {
            Array.Copy(stored, data, Math.Min(length, stored.Length));
        }
    }

    public void SetGpioConfiguration(uint gpio, uint configuration)
    {
        m_Gpios[gpio] = configuration;
    }

    public uint GetGpioConfiguration(uint gpio)
    {
        return m_Gpios.TryGetValue(gpio, out uint configuration) ? configuration : uEye.IS_GPIO_INPUT;
    }

    /// <summary>
    /// Writes the settings as "name=value" lines.
    /// </summary>
    public int SaveParameters(string fileName)
    {
        // Only these settings are saved here. The trigger, flash, colour mode, edge enhancement
        // and other values set on this object are left out, while the real parameter-saving call
        // stores the camera's full parameter set, including trigger and colour settings.
        var c = CultureInfo.InvariantCulture;
        var lines = new[]
        {
            "[Parameters]",
            $"Aoi={AoiX},{AoiY},{AoiWidth},{AoiHeight}",
            $"PixelClock={PixelClock.ToString(c)}",
            $"FrameRate={FrameRate.ToString(c)}",
            $"Exposure={Exposure_ms.ToString(c)}",
            $"Gain={MasterGain},{RedGain},{GreenGain},{BlueGain}",
            $"GainBoost={(GainBoost ? 1 : 0)}",
            $"Saturation={SaturationU},{SaturationV}",
            $"BlackLevel={BlackLevelOffset},{(BlackLevelAuto ? 1 : 0)}",
            $"Mirror={(MirrorLeftRight ? 1 : 0)},{(MirrorUpDown ? 1 : 0)}",
            $"ShutterMode={ShutterMode}"
        };
        try
        {
            File.WriteAllLines(fileName, lines);
            return uEye.IS_SUCCESS;
        }
        catch (IOException)
        {
            return uEye.IS_NO_SUCCESS;
        }
        catch (UnauthorizedAccessException)
        {
            return uEye.IS_NO_SUCCESS;
        }
    }

    /// <summary>
    /// Reads a file written by SaveParameters; unknown lines are skipped.
    /// </summary>
    public int LoadParameters(string fileName)
    {
        if (!File.Exists(fileName))
        {
            return uEye.IS_INVALID_PARAMETER;
        }

        var c = CultureInfo.InvariantCulture;
        foreach (var line in File.ReadAllLines(fileName))
        {
            int split = line.IndexOf('=');
            if (split < 0)
            {
                continue;
            }

            var values = line.Substring(split + 1).Split(',');
            int Int(int i) => int.Parse(values[i], c);
            switch (line.Substring(0, split).Trim())
            {
                case "Aoi": SetAoi(Int(0), Int(1), Int(2), Int(3)); break;
                case "PixelClock": SetPixelClock(double.Parse(values[0], c)); break;
                case "FrameRate": SetFrameRate(double.Parse(values[0], c)); break;
                case "Exposure": SetExposure(double.Parse(values[0], c)); break;
                case "Gain": MasterGain = Int(0); RedGain = Int(1); GreenGain = Int(2); BlueGain = Int(3); break;
                case "GainBoost": GainBoost = Int(0) != 0; break;
                case "Saturation": SaturationU = Int(0); SaturationV = Int(1); break;
                case "BlackLevel": BlackLevelOffset = Int(0); BlackLevelAuto = Int(1) != 0; break;
                case "Mirror": MirrorLeftRight = Int(0) != 0; MirrorUpDown = Int(1) != 0; break;
                case "ShutterMode": ShutterMode = uint.Parse(values[0], c); break;
            }
        }

        return uEye.IS_SUCCESS;
    }

    /// <summary>
    /// Ends the capture and frees every image memory, as when the camera is closed.
    /// </summary>
    public void Close()
    {
        StopLiveVideo();
        ExitImageQueue();
        ClearSequence();
        foreach (var image in m_Memories.Values)
        {
            Marshal.FreeHGlobal(image.Pointer);
        }

        m_Memories.Clear();
        InUse = false;
    }
}
