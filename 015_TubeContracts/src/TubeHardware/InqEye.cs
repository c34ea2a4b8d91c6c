/*
 * Declares the camera contract. InqEye opens and configures a camera, manages image memory and
 * sequences, captures and waits for images, and reaches the camera's serial bus through I2C and
 * WriteOverSerialBus. Next to it are the update delegates and the enums for trigger offset reset,
 * serial port kind and color converter. Most camera calls return an int status code and hand back
 * values through ref or out parameters.
 */
using System;
using System.Drawing;

namespace TubeHardware
{
    /// <summary>
    /// All three delegates take fullResolution plus an encoder pulse count. The special-modes
    /// handler takes that count as a ushort, limiting it to 0 to 65535.
    /// </summary>
    public delegate void NotifyUpdateDistanceBetweenImagesHandler(bool fullResolution, int encoderPulses, ResetTriggerOffsetControl resetTriggerOffsetControl);
    public delegate void NotifyUpdateTriggerOffsetHandler(bool fullResolution, int encoderPulses);
    public delegate void NotifyUpdateSpecialModesHandler(bool fullResolution, ushort currentDistanceBetweenImages_EncoderPulses);

    /// <summary>
    /// Only three distinct values exist, 0 to 2. The other five members are second names: Reset and
    /// ResetOffset mean tocResetToZero, and ResetOffsetIfNecessary and InspectionModeOptimization
    /// mean tocSetToMaxValue.
    /// </summary>
    public enum ResetTriggerOffsetControl
    {
        tocDontChange,
        tocResetToZero,
        tocSetToMaxValue,
        NoReset = tocDontChange,
        Reset = tocResetToZero,
        ResetOffset = tocResetToZero,
        ResetOffsetIfNecessary = tocSetToMaxValue,
        InspectionModeOptimization = tocSetToMaxValue
    }

    /// <summary>
    /// The combined kinds add disjoint bits, so sptI2CxLE is 0x02 + 0x10 = 0x12 and sptI2CxCP is
    /// 0x22. UART0 and SerialPort both equal sptUART, 0x04.
    /// </summary>
    [Flags]
    public enum SerialPortType
    {
        sptUndefined = 0x00,
        sptAuto      = 0x01,
        sptI2C       = 0x02,
        sptUART      = 0x04,
        sptxLE       = 0x10,
        sptxCP       = 0x20,
        sptI2CxLE    = sptI2C    + sptxLE,
        sptI2CxCP    = sptI2C    + sptxCP,
        USB          = 0x40,
        UART0        = sptUART,
        SerialPort   = sptUART
    }

    /// <summary>
    /// Values 0 to 10 match the hex noted beside each. RGB8_Median, RGB8 and RGB8_Interpolated are
    /// second names for 5, 6 and 7.
    /// </summary>
    public enum nqEyeColorConverter
    {
        IS_RETURN_ERROR             = 0, // 0x0,
        IS_NOT_PORTABLE             = 1, // 0x1,
        IS_UNKNOWN                  = 2, // 0x2,
        IS_CONV_MODE_NONE           = 3, // 0x3,
        IS_CONV_MODE_SOFTWARE       = 4, // 0x4,
        IS_CONV_MODE_SOFTWARE_3X3   = 5, // 0x5,
        IS_CONV_MODE_SOFTWARE_5X5   = 6, // 0x6,
        IS_CONV_MODE_HARDWARE_3X3   = 7, // 0x7,
        IS_CONV_MODE_OPENCL_3X3     = 8, // 0x8,
        IS_CONV_MODE_OPENCL_5X5     = 9, // 0x9,
        IS_CONV_MODE_JPEG           = 10, // 0xa
        RGB8_Median                 = IS_CONV_MODE_SOFTWARE_3X3,
        RGB8                        = IS_CONV_MODE_SOFTWARE_5X5,
        RGB8_Interpolated           = IS_CONV_MODE_HARDWARE_3X3
    }
    public interface InqEye
    {
        /// <summary>
        /// Writes over the camera's serial bus that failed after all attempts.
        /// </summary>
        nqI2CErrorCounter I2CErrors { get; }

        II2C I2C { 
            get;
        }
        bool AllowConfigureGPIOforI2C { get; set; }
        int Handle { get; }
        SerialPortType PortType { get; }
        bool SuppressI2CReadCommunication { get; set; }
        bool SuppressI2CWriteCommunication { get; set; }

        int AddToSequence(IntPtr pMem, int nId);
        /// <summary>
        /// AllocImageMem and WaitForNextImage return a buffer pointer and its id through ref
        /// parameters. SetImageMem, AddToSequence and UnlockSeqBuf take such a pointer and id back.
        /// </summary>
        int AllocImageMem(int width, int height, int bits, ref IntPtr ppcImg, ref int pid);
        /// <summary>
        /// AOI, CaptureStatus, Exposure, IO and PixelClock share one form: a command or mode, a
        /// pointer to a parameter block, and that block's size in bytes.
        /// </summary>
        int AOI(uint nMode, IntPtr pParam, uint SizeOfParam);
        int GetAoi(out Rectangle aoi);

        string AppendSerialNumberToFilename(string filename, char separator);

        int CaptureStatus(uint nCommand, IntPtr pParam, uint SizeOfParam);
        int CaptureVideo(int wait);
        int ClearSequence();
        void ConfigureGPIOforI2C();
        int ExitCamera();
        int ExitImageQueue();
        int Exposure(uint nMode, IntPtr pParam, uint SizeOfParam);
        int ForceTrigger();
        void FreeImageMem();
        int FreezeVideo(int wait);

        string GetCameraModel();

        int GetColorConverter(int ColorMode, ref int pCurrentConvertMode, ref int pDefaultConvertMode, ref int pSupportedConvertModes);
        int GetColorMode();
        nqEyeColorConverter GetCurrentColorConverter();          
        int GetEyeConvMode(nqEyeColorConverter mode);
        string GetIniFileName();
        int GetPixelClock(out uint aPixelClock);
        void GetResolution(out int Width, out int Height);
        int GetSensorInfo();
        string GetSerialNumber();
        int GetShutterMode(out uint nShutterMode);
        string GetWhiteBalanceFilename(
            int StrobeModeIndex, 
            bool backingBarIsAngled, 
            bool forceWithSerialNumber 
        );
        bool HasBackingBarAngledConfiguration();    
        void InitializeImageMemory(int numberOfBuffers, int imageWidth, int imageHeight);
        int InitImageQueue(int mode);

        int IO(uint nCommand, IntPtr pParam, uint SizeOfParam);

        bool IsOpen();

        /// <summary>
        /// Takes maxPixelClock and returns the pixel clock through pixelClock. checkSimulationMode
        /// defaults to false.
        /// </summary>
        void LoadIniFile(
            uint maxPixelClock, 
            out uint pixelClock,
            bool checkSimulationMode = false
        );
        int LoadParameters(byte[] pFilename);

        int PixelClock(uint nCommand, IntPtr pParam, uint SizeOfParam);

        int ReadI2C(int s32DeviceAddr, int s32RegisterAddr, ref byte[] pData);

        void SaveIniFile();
        int SaveParameters(byte[] pFilename);        
        int SetAoi(int x, int y, int width, int height);
        int SetColorConverter(int ColorMode, int ConvertMode);
        int SetColorMode(int ColorMode);
        int SetCurrentColorConverter(nqEyeColorConverter mode);       
        int SetE2VSensorStartOverflowCompensation(bool isCompensation);
        int SetEdgeEnhancementValue(uint value);
        int SetEncoderOffset(int encoderOffset);
        int SetExternalTrigger(int nTriggerMode);
        int SetGainBoost(bool enableGainBoost);
        /// <summary>
        /// Only masterGainFactor is required. The red, green and blue factors default to -1.
        /// </summary>
        int SetHardwareGain(int masterGainFactor, int redGainFactor = -1, int greenGainFactor = -1, int blueGainFactor = -1);
        /// <summary>
        /// Times are in microseconds. flashDelay_us is signed, while exposure and flash duration
        /// are unsigned.
        /// </summary>
        void SetIllumination(uint exposureTime_us, uint flashDuration_us, int flashDelay_us, bool suppressFlashSettingsToCamera
        );
        int SetImageMem(IntPtr pImgMem, int id);
        int SetPixelClock(uint aPixelClock);
        int SetRopEffect(int effect, int param, int reserved);
        int SetSaturation(int ChromU, int ChromV);
        int SetShutterMode(uint nShutterMode);
        int SetTriggerDelay(int us);
        int SetTriggerTimeout(uint timeoutIn10MS);
        int set_LeftRightMirror(bool activate);

        int set_stripeAOI(
            bool aLeftRightMirror,
            bool aUpDownMirror,
            int aSensorHeight,
            int aStripeWidth,
            int aRequestedStripeHeight,
            int aStripeOffset,
            int correctionOffset,
            int correctionExpansion,
            out int realHeight
        );
        int set_UpDownMirror(bool activate);
        int StopLiveVideo(int mode);
        string ToString();
        int UnlockAllImageBuffers();
        int UnlockSeqBuf(int nNum, IntPtr pcMem);
        int WaitForNextImage(uint timeout, ref IntPtr ppcImg, ref int pid);


        /// <summary>
        /// Writes pData to a register of a bus device over the chosen port. s32Length defaults to 0
        /// and disableRewrite to false.
        /// </summary>
        int WriteOverSerialBus(SerialPortType aUsedPort, byte s32DeviceAddr, int s32RegisterAddr, bool bEnablePolling, byte[] pData, int s32Length = 0, bool disableRewrite = false
        );        
    }

    /// <summary>
    /// A count of bus errors since the program started; any thread may count.
    /// </summary>
    public class nqI2CErrorCounter
    {
        /// <summary>
        /// Read and changed only through Interlocked, so the 64-bit count stays whole even in a
        /// 32-bit process, where a plain long read could tear.
        /// </summary>
        private long m_Errors;

        public long Errors => System.Threading.Interlocked.Read(ref m_Errors);

        public void Count()
        {
            // Interlocked.Increment wraps to long.MinValue after long.MaxValue.
            System.Threading.Interlocked.Increment(ref m_Errors);
        }
    }
}
