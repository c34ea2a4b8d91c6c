/*
 * Sends nqEye's settings to its camera and caches what the camera accepted. Almost every setter
 * passes its call through Driver and copies the new value into its field only when the result is
 * IS_SUCCESS, so a failed call leaves the field at the last accepted value. Getters that ask
 * Driver start from the cached value and write back whatever the call leaves. The AOI, mirror and
 * trigger setters also pass the new values to mEyeSim when it exists, so a simulated camera draws
 * and triggers the same way. AOI, Exposure, PixelClock and IO take a mode, a pointer and a size in
 * the driver's style, check the size, and then call the typed setters and getters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace TubeHardware
{
    public partial class nqEye
    {
        // The settings written to the camera.
        private Rectangle aoi;
        /// <summary>
        /// Starts as the 32-bit BGRA mode, which BitsPerPixel counts as 32 bits.
        /// </summary>
        private int colorMode = Native.IS_CM_BGRA8_PACKED;
        private nqEyeColorConverter colorConverter = nqEyeColorConverter.RGB8_Median;
        private bool leftRightMirror, upDownMirror;
        /// <summary>
        /// The colour gains start at -1, the same value that SetHardwareGain's colour parameters
        /// default to.
        /// </summary>
        private int masterGain, redGain = -1, greenGain = -1, blueGain = -1;
        private bool gainBoost;
        private int saturationU = 100, saturationV = 100;
        /// <summary>
        /// Trigger starts off until SetExternalTrigger succeeds.
        /// </summary>
        private int triggerMode = global::uEye.IS_SET_TRIGGER_OFF;
        private int triggerDelay_us;
        private uint triggerTimeout_10ms;
        private double frameRate = 25;
        private double exposure_ms = 10;
        private uint pixelClock = 30;
        /// <summary>
        /// Starts at the same constant that GetBlackLevelDefaultOffset falls back to.
        /// </summary>
        private int blackLevelOffset = DefaultBlackLevelOffset;
        private bool blackLevelAuto = true;
        private uint shutterMode;
        private uint edgeEnhancement;
        private bool overflowCompensation;
        /// <summary>
        /// Last configuration the driver accepted for each GPIO number; IO's get command starts
        /// from it and uses IS_GPIO_INPUT for a GPIO that was never set.
        /// </summary>
        private readonly Dictionary<uint, uint> gpioConfigurations = new Dictionary<uint, uint>();

        private const int DefaultBlackLevelOffset = 10;

        /// <summary>
        /// Encoder pulses the trigger of this camera lags behind the master trigger.
        /// </summary>
        public int EncoderOffset { get; private set; }

        /// <summary>
        /// IS_CM_MONO8 gives 8, IS_CM_BGRA8_PACKED gives 32, and every other colour mode gives 24.
        /// </summary>
        private int BitsPerPixel => colorMode == global::uEye.IS_CM_MONO8 ? 8 : colorMode == global::uEye.IS_CM_BGRA8_PACKED ? 32 : 24;

        public int SetAoi(int x, int y, int width, int height)
        {
            // The cached aoi changes only after the driver accepts the rectangle, and it stores
            // the requested values; GetAoi later replaces them with the values the camera reports.
            int result = Driver(c => c.SetAOI(x, y, width, height));
            if (result == Native.IS_SUCCESS)
            {
                aoi = new Rectangle(x, y, width, height);
                // The simulator draws its pattern with this AOI, so it must follow every accepted
                // change.
                if (mEyeSim != null)
                {
                    mEyeSim.Aoi = aoi;
                }
            }

            return result;
        }

        /// <summary>
        /// The AOI the camera uses (a real camera may have rounded the one set).
        /// </summary>
        public int GetAoi(out Rectangle aoi)
        {
            // aoi is assigned before anything else, so every path returns at least the cached
            // rectangle; without a camera object, success depends only on open.
            aoi = this.aoi;
            if (camera == null)
            {
                return open ? Native.IS_SUCCESS : Native.IS_CANT_COMMUNICATE_WITH_DRIVER;
            }

            int x = 0, y = 0, width = 0, height = 0;
            // On success both the out value and the cache take the rectangle the driver reports.
            int result = Driver(c => c.GetAOI(ref x, ref y, ref width, ref height));
            if (result == Native.IS_SUCCESS)
            {
                aoi = this.aoi = new Rectangle(x, y, width, height);
            }

            return result;
        }

        /// <summary>
        /// IS_AOI_IMAGE_SET_AOI / IS_AOI_IMAGE_GET_AOI with an IS_RECT at pParam.
        /// </summary>
        public int AOI(uint nMode, IntPtr pParam, uint SizeOfParam)
        {
            // A null pointer, or a buffer that is not exactly one IS_RECT, is refused before
            // anything is read from or written through pParam.
            if (pParam == IntPtr.Zero || SizeOfParam != Marshal.SizeOf(typeof(global::uEye.IS_RECT)))
            {
                return Native.IS_INVALID_PARAMETER;
            }

            switch (nMode)
            {
                case global::uEye.IS_AOI_IMAGE_SET_AOI:
                    var rect = (global::uEye.IS_RECT)Marshal.PtrToStructure(pParam, typeof(global::uEye.IS_RECT));
                    return SetAoi(rect.s32X, rect.s32Y, rect.s32Width, rect.s32Height);
                case global::uEye.IS_AOI_IMAGE_GET_AOI:
                    int result = GetAoi(out Rectangle current);
                    // The rectangle is written back even when GetAoi failed; in that case it is
                    // the cached AOI.
                    Marshal.StructureToPtr(new global::uEye.IS_RECT { s32X = current.X, s32Y = current.Y, s32Width = current.Width, s32Height = current.Height }, pParam, false);
                    return result;
                default:
                    return Native.IS_INVALID_PARAMETER;
            }
        }

        /// <summary>
        /// Places the stripe AOI: aStripeWidth wide in the middle of the sensor, moved by the
        /// camera's horizontal shift; aRequestedStripeHeight plus correctionExpansion and the
        /// hidden extension at the bottom high, in the middle of aSensorHeight moved down by
        /// aStripeOffset and the vertical shift and up by correctionOffset. A mirrored sensor is
        /// read from the other side, so the AOI is mirrored with it. realHeight is the height the
        /// camera took.
        /// </summary>
        public int set_stripeAOI(bool aLeftRightMirror, bool aUpDownMirror, int aSensorHeight, int aStripeWidth, int aRequestedStripeHeight, int aStripeOffset,
            int correctionOffset, int correctionExpansion, out int realHeight)
        {
            int sensorWidth = (int)sensorInfo.nMaxWidth;
            // A zero or negative sensor height or stripe width means the full sensor dimension,
            // and larger values are capped at it.
            int sensorHeight = Math.Min(aSensorHeight > 0 ? aSensorHeight : (int)sensorInfo.nMaxHeight, (int)sensorInfo.nMaxHeight);
            int width = Math.Min(aStripeWidth > 0 ? aStripeWidth : sensorWidth, sensorWidth);
            // The height covers the requested stripe, the correction expansion and
            // aoiExtensionBottom, capped at the sensor height.
            int height = Math.Min(aRequestedStripeHeight + correctionExpansion + aoiExtensionBottom, sensorHeight);
            int x = (sensorWidth - width) / 2 + hShift;
            // Only the requested height is centred, so the added rows hang below the stripe.
            // Example: sensor 2048 by 1088, stripe 1024 wide and 100 high, all shifts and offsets
            // 0: x = 512 and y = 494.
            int y = (sensorHeight - aRequestedStripeHeight) / 2 + aStripeOffset + vShift - correctionOffset;
            if (aLeftRightMirror)
            {
                // Mirrors x about the sensor width: with hShift 10, x = 522 becomes 2048 - 522 -
                // 1024 = 502.
                x = sensorWidth - x - width;
            }

            if (aUpDownMirror)
            {
                // Mirrors y together with the height, so the added rows land on the side that the
                // flipped readout shows at the bottom. Example: y 494 and height 120 in 1088 rows
                // give 474.
                y = sensorHeight - y - height;
            }

            // Clamps the AOI inside the sensor; width and height never exceed the sensor size, so
            // both clamp ranges are non-empty.
            x = Math.Max(0, Math.Min(sensorWidth - width, x));
            y = Math.Max(0, Math.Min(sensorHeight - height, y));
            int result = SetAoi(x, y, width, height);
            // GetAoi's return code is not checked, so realHeight is the camera's rounded height
            // after a good read and the cached height after a failed one.
            GetAoi(out Rectangle set);
            realHeight = set.Height;
            return result;
        }

        public int set_LeftRightMirror(bool activate)
        {
            // Goes through SetRopEffect, so the mirror field and the simulator are updated as
            // well.
            return SetRopEffect(global::uEye.IS_SET_ROP_MIRROR_LEFTRIGHT, activate ? 1 : 0, 0);
        }

        public int set_UpDownMirror(bool activate)
        {
            return SetRopEffect(global::uEye.IS_SET_ROP_MIRROR_UPDOWN, activate ? 1 : 0, 0);
        }

        /// <summary>
        /// IS_SET_ROP_MIRROR_LEFTRIGHT or IS_SET_ROP_MIRROR_UPDOWN, switched on by param 1.
        /// </summary>
        public int SetRopEffect(int effect, int param, int reserved)
        {
            // Only the two mirror effects are accepted; any other effect never reaches the driver.
            if (effect != global::uEye.IS_SET_ROP_MIRROR_LEFTRIGHT && effect != global::uEye.IS_SET_ROP_MIRROR_UPDOWN)
            {
                return Native.IS_INVALID_PARAMETER;
            }

            int result = Driver(c => c.SetRopEffect(effect, param, reserved));
            if (result != Native.IS_SUCCESS)
            {
                return result;
            }

            if (effect == global::uEye.IS_SET_ROP_MIRROR_LEFTRIGHT)
            {
                // Any non-zero param counts as switched on.
                leftRightMirror = param != 0;
            }
            else
            {
                upDownMirror = param != 0;
            }

            if (mEyeSim != null)
            {
                // Both flags go to the simulator every time, whichever one changed.
                mEyeSim.MirrorLeftRight = leftRightMirror;
                mEyeSim.MirrorUpDown = upDownMirror;
            }

            return result;
        }

        public int SetHardwareGain(int masterGainFactor, int redGainFactor = -1, int greenGainFactor = -1, int blueGainFactor = -1)
        {
            int result = Driver(c => c.SetHardwareGain(masterGainFactor, redGainFactor, greenGainFactor, blueGainFactor));
            if (result == Native.IS_SUCCESS)
            {
                // Keep leaves a gain cached when its parameter was IS_IGNORE_PARAMETER, so the
                // fields change only for gains that were actually sent.
                masterGain = Keep(masterGain, masterGainFactor);
                redGain = Keep(redGain, redGainFactor);
                greenGain = Keep(greenGain, greenGainFactor);
                blueGain = Keep(blueGain, blueGainFactor);
            }

            return result;
        }

        private static int Keep(int current, int value)
        {
            // Example: Keep(5, IS_IGNORE_PARAMETER) gives 5, while Keep(5, 8) gives 8.
            return value == Native.IS_IGNORE_PARAMETER ? current : value;
        }

        public int SetGainBoost(bool enableGainBoost)
        {
            int result = Driver(c => c.SetGainBoost(enableGainBoost));
            if (result == Native.IS_SUCCESS)
            {
                gainBoost = enableGainBoost;
            }

            return result;
        }

        public int SetSaturation(int ChromU, int ChromV)
        {
            int result = Driver(c => c.SetSaturation(ChromU, ChromV));
            if (result == Native.IS_SUCCESS)
            {
                saturationU = ChromU;
                saturationV = ChromV;
            }

            return result;
        }

        /// <summary>
        /// IS_SET_TRIGGER_HI_LO: the encoder triggers; IS_SET_TRIGGER_SOFTWARE: ForceTrigger does.
        /// </summary>
        public int SetExternalTrigger(int nTriggerMode)
        {
            int result = Driver(c => c.SetExternalTrigger(nTriggerMode));
            if (result == Native.IS_SUCCESS)
            {
                // The simulator's NextFrameTime uses this mode to choose between periodic frames
                // and queued software triggers.
                triggerMode = nTriggerMode;
                if (mEyeSim != null)
                {
                    mEyeSim.TriggerMode = nTriggerMode;
                }
            }

            return result;
        }

        public int SetTriggerDelay(int us)
        {
            int result = Driver(c => c.SetTriggerDelay(us));
            if (result == Native.IS_SUCCESS)
            {
                triggerDelay_us = us;
            }

            return result;
        }

        public int SetTriggerTimeout(uint timeoutIn10MS)
        {
            int result = Driver(c => c.SetTriggerTimeout(timeoutIn10MS));
            if (result == Native.IS_SUCCESS)
            {
                triggerTimeout_10ms = timeoutIn10MS;
            }

            return result;
        }

        /// <summary>
        /// Frame rate of the free run; the camera limits it to what its pixel clock and AOI allow.
        /// </summary>
        public int SetFrameRate(double fps)
        {
            double set = fps;
            // set starts at the requested rate and receives the rate the camera actually took; the
            // cache stores that value, not fps.
            int result = Driver(c => c.SetFrameRate(fps, ref set));
            if (result == Native.IS_SUCCESS)
            {
                frameRate = set;
            }

            return result;
        }

        /// <summary>
        /// IS_EXPOSURE_CMD_GET_EXPOSURE / IS_EXPOSURE_CMD_SET_EXPOSURE with a double (ms) at pParam.
        /// </summary>
        public int Exposure(uint nMode, IntPtr pParam, uint SizeOfParam)
        {
            // The parameter must be exactly one double of 8 bytes.
            if (pParam == IntPtr.Zero || SizeOfParam != sizeof(double))
            {
                return Native.IS_INVALID_PARAMETER;
            }

            // A one-element array is used because Marshal.Copy moves data between arrays and
            // pointers.
            var value = new double[1];
            switch (nMode)
            {
                case global::uEye.IS_EXPOSURE_CMD_SET_EXPOSURE:
                    Marshal.Copy(pParam, value, 0, 1);
                    return SetExposure(value[0]);
                case global::uEye.IS_EXPOSURE_CMD_GET_EXPOSURE:
                    // The driver fills current starting from the cached exposure; the value is
                    // written to pParam whatever the return code, and exposure_ms is not updated
                    // on a get.
                    double current = exposure_ms;
                    int result = Driver(c => c.GetExposureTime(ref current));
                    value[0] = current;
                    Marshal.Copy(value, 0, pParam, 1);
                    return result;
                default:
                    return Native.IS_INVALID_PARAMETER;
            }
        }

        private int SetExposure(double ms)
        {
            double set = ms;
            // Like SetFrameRate, this caches the exposure the camera reports it took.
            int result = Driver(c => c.SetExposureTime(ms, ref set));
            if (result == Native.IS_SUCCESS)
            {
                exposure_ms = set;
            }

            return result;
        }

        /// <summary>
        /// Sets the exposure and, unless the FPGA drives the lights, the flash output of the
        /// camera (delay after the trigger and duration).
        /// </summary>
        public void SetIllumination(uint exposureTime_us, uint flashDuration_us, int flashDelay_us, bool suppressFlashSettingsToCamera)
        {
            // Converts microseconds to milliseconds: 2500 µs becomes 2.5 ms.
            int result = SetExposure(exposureTime_us / 1000.0);
            if (result == Native.IS_SUCCESS && !suppressFlashSettingsToCamera)
            {
                // Flash parameters are sent only after the exposure succeeded; a negative flash
                // delay is sent as 0.
                result = Driver(c => c.SetFlashParams(Math.Max(0, flashDelay_us), flashDuration_us));
            }

            // Failures are only logged, because the method returns nothing; the logged code is
            // from the step that failed.
            if (result != Native.IS_SUCCESS)
            {
                log.Error("Camera {0}: exposure {1} µs, flash {2} µs after {3} µs could not be set (return code {4}).", this, exposureTime_us, flashDuration_us, flashDelay_us, result);
            }
        }

        public int GetPixelClock(out uint aPixelClock)
        {
            uint value = pixelClock;
            // The cache is overwritten with whatever value holds after the call, even when the
            // call failed.
            int result = Driver(c => c.GetPixelClock(ref value));
            aPixelClock = pixelClock = value;
            return result;
        }

        public int SetPixelClock(uint aPixelClock)
        {
            int result = Driver(c => c.SetPixelClock(aPixelClock));
            if (result == Native.IS_SUCCESS)
            {
                pixelClock = aPixelClock;
            }

            return result;
        }

        /// <summary>
        /// IS_PIXELCLOCK_CMD_GET / IS_PIXELCLOCK_CMD_SET with a uint (MHz) at pParam.
        /// </summary>
        public int PixelClock(uint nCommand, IntPtr pParam, uint SizeOfParam)
        {
            if (pParam == IntPtr.Zero || SizeOfParam != sizeof(uint))
            {
                return Native.IS_INVALID_PARAMETER;
            }

            switch (nCommand)
            {
                case global::uEye.IS_PIXELCLOCK_CMD_SET:
                    // Reads the 32 bits at pParam and reinterprets them as unsigned MHz.
                    return SetPixelClock((uint)Marshal.ReadInt32(pParam));
                case global::uEye.IS_PIXELCLOCK_CMD_GET:
                    int result = GetPixelClock(out uint value);
                    // Writes back even after a failed get, and then the value is the cached clock.
                    Marshal.WriteInt32(pParam, (int)value);
                    return result;
                default:
                    return Native.IS_INVALID_PARAMETER;
            }
        }

        public int SetColorMode(int ColorMode)
        {
            int result = Driver(c => c.SetColorMode(ColorMode));
            if (result == Native.IS_SUCCESS)
            {
                colorMode = ColorMode;
            }

            return result;
        }

        public int GetColorMode()
        {
            return colorMode;
        }

        public int SetColorConverter(int ColorMode, int ConvertMode)
        {
            return Driver(c => c.SetColorConverter(ColorMode, ConvertMode));
        }

        public int GetColorConverter(int ColorMode, ref int pCurrentConvertMode, ref int pDefaultConvertMode, ref int pSupportedConvertModes)
        {
            if (camera == null)
            {
                // Without a camera object the answers are built from GetEyeConvMode of the cached
                // converter, with RGB8_Median as the default and RGB8_Median, RGB8 and
                // RGB8_Interpolated ORed together as the supported set.
                pCurrentConvertMode = GetEyeConvMode(colorConverter);
                pDefaultConvertMode = GetEyeConvMode(nqEyeColorConverter.RGB8_Median);
                pSupportedConvertModes = GetEyeConvMode(nqEyeColorConverter.RGB8_Median) | GetEyeConvMode(nqEyeColorConverter.RGB8) | GetEyeConvMode(nqEyeColorConverter.RGB8_Interpolated);
                return open ? Native.IS_SUCCESS : Native.IS_CANT_COMMUNICATE_WITH_DRIVER;
            }

            int current = 0, defaultMode = 0, supported = 0;
            // Locals are used because lambdas cannot capture ref parameters; the outputs are
            // copied back whatever the result.
            int result = Driver(c => c.GetColorConverter(ColorMode, ref current, ref defaultMode, ref supported));
            pCurrentConvertMode = current;
            pDefaultConvertMode = defaultMode;
            pSupportedConvertModes = supported;
            return result;
        }

        /// <summary>
        /// Sets the Bayer conversion of the colour mode in use.
        /// </summary>
        public int SetCurrentColorConverter(nqEyeColorConverter mode)
        {
            // Values that GetEyeConvMode maps to -1 are refused without a driver call.
            int convertMode = GetEyeConvMode(mode);
            if (convertMode < 0)
            {
                return Native.IS_INVALID_PARAMETER;
            }

            // The conversion is applied to the cached colour mode, so SetColorMode should have
            // succeeded first.
            int result = SetColorConverter(colorMode, convertMode);
            if (result == Native.IS_SUCCESS)
            {
                colorConverter = mode;
            }

            return result;
        }

        public nqEyeColorConverter GetCurrentColorConverter()
        {
            return colorConverter;
        }

        /// <summary>
        /// The driver's conversion mode for mode; -1 for the values that name no conversion.
        /// </summary>
        public int GetEyeConvMode(nqEyeColorConverter mode)
        {
            // Each IS_CONV_MODE_ enum member maps to the driver constant of the same name; every
            // other member gives -1.
            switch (mode)
            {
                case nqEyeColorConverter.IS_CONV_MODE_NONE: return global::uEye.IS_CONV_MODE_NONE;
                case nqEyeColorConverter.IS_CONV_MODE_SOFTWARE: return global::uEye.IS_CONV_MODE_SOFTWARE;
                case nqEyeColorConverter.IS_CONV_MODE_SOFTWARE_3X3: return global::uEye.IS_CONV_MODE_SOFTWARE_3X3;
                case nqEyeColorConverter.IS_CONV_MODE_SOFTWARE_5X5: return global::uEye.IS_CONV_MODE_SOFTWARE_5X5;
                case nqEyeColorConverter.IS_CONV_MODE_HARDWARE_3X3: return global::uEye.IS_CONV_MODE_HARDWARE_3X3;
                case nqEyeColorConverter.IS_CONV_MODE_OPENCL_3X3: return global::uEye.IS_CONV_MODE_OPENCL_3X3;
                case nqEyeColorConverter.IS_CONV_MODE_OPENCL_5X5: return global::uEye.IS_CONV_MODE_OPENCL_5X5;
                case nqEyeColorConverter.IS_CONV_MODE_JPEG: return global::uEye.IS_CONV_MODE_JPEG;
                default: return -1;
            }
        }

        public int SetShutterMode(uint nShutterMode)
        {
            int result = Driver(c => c.SetShutterMode(nShutterMode));
            if (result == Native.IS_SUCCESS)
            {
                shutterMode = nShutterMode;
            }

            return result;
        }

        public int GetShutterMode(out uint nShutterMode)
        {
            uint value = shutterMode;
            // Same pattern as GetPixelClock: the cache takes whatever value holds after the call.
            int result = Driver(c => c.GetShutterMode(ref value));
            nShutterMode = shutterMode = value;
            return result;
        }

        public int SetEdgeEnhancementValue(uint value)
        {
            int result = Driver(c => c.SetEdgeEnhancement(value));
            if (result == Native.IS_SUCCESS)
            {
                edgeEnhancement = value;
            }

            return result;
        }

        public int SetE2VSensorStartOverflowCompensation(bool isCompensation)
        {
            int result = Driver(c => c.SetSensorOverflowCompensation(isCompensation));
            if (result == Native.IS_SUCCESS)
            {
                overflowCompensation = isCompensation;
            }

            return result;
        }

        /// <summary>
        /// Sends the encoder offset to the camera's IO controller, which delays this camera's
        /// trigger by that many encoder pulses.
        /// </summary>
        public int SetEncoderOffset(int encoderOffset)
        {
            // Goes to the IO controller through i2c, not through Driver; the property changes only
            // on success.
            int result = i2c.SendEncoderOffset(encoderOffset);
            if (result == Native.IS_SUCCESS)
            {
                EncoderOffset = encoderOffset;
            }

            return result;
        }

        public int GetBlackLevelOffset(ref int offset)
        {
            int value = blackLevelOffset;
            int result = Driver(c => c.GetBlackLevelOffset(ref value));
            offset = blackLevelOffset = value;
            return result;
        }

        /// <summary>
        /// Black level offset, rounded and kept within 0 to 255.
        /// </summary>
        public int SetBlackLevelOffset(double offset)
        {
            // Clamps to 0 to 255 and rounds half to even: 300.4 becomes 255, -3 becomes 0, 12.5
            // becomes 12.
            int value = (int)Math.Round(Math.Max(0, Math.Min(255, offset)));
            int result = Driver(c => c.SetBlackLevelOffset(value));
            if (result == Native.IS_SUCCESS)
            {
                blackLevelOffset = value;
            }

            return result;
        }

        public bool GetBlackLevelModeAuto()
        {
            bool value = blackLevelAuto;
            // The return code is ignored; the cached mode becomes whatever value holds after the
            // call.
            Driver(c => c.GetBlackLevelMode(ref value));
            return blackLevelAuto = value;
        }

        public int SetBlackLevelModeAuto(bool enabled)
        {
            int result = Driver(c => c.SetBlackLevelMode(enabled));
            if (result == Native.IS_SUCCESS)
            {
                blackLevelAuto = enabled;
            }

            return result;
        }

        /// <summary>
        /// True when the camera can switch between automatic and manual black level.
        /// </summary>
        public bool GetBlackLevelHasAutoCap()
        {
            bool canSwitch = true;
            // canSwitch starts true, but the answer is false whenever the driver call fails.
            return Driver(c => c.GetBlackLevelAutoCapability(ref canSwitch)) == Native.IS_SUCCESS && canSwitch;
        }

        public int GetBlackLevelDefaultOffset()
        {
            int value = DefaultBlackLevelOffset;
            // If the driver leaves value unchanged, the constant default is returned.
            Driver(c => c.GetBlackLevelDefaultOffset(ref value));
            return value;
        }

        /// <summary>
        /// IS_IO_CMD_GPIOS_SET_CONFIGURATION / IS_IO_CMD_GPIOS_GET_CONFIGURATION with an
        /// IO_GPIO_CONFIGURATION at pParam.
        /// </summary>
        public int IO(uint nCommand, IntPtr pParam, uint SizeOfParam)
        {
            // The buffer must be exactly one IO_GPIO_CONFIGURATION.
            if (pParam == IntPtr.Zero || SizeOfParam != Marshal.SizeOf(typeof(global::uEye.IO_GPIO_CONFIGURATION)))
            {
                return Native.IS_INVALID_PARAMETER;
            }

            // The structure is read once before the switch, so both commands take their GPIO
            // number from it.
            var gpio = (global::uEye.IO_GPIO_CONFIGURATION)Marshal.PtrToStructure(pParam, typeof(global::uEye.IO_GPIO_CONFIGURATION));
            switch (nCommand)
            {
                case global::uEye.IS_IO_CMD_GPIOS_SET_CONFIGURATION:
                    int result = Driver(c => c.SetGpioConfiguration(gpio.u32Gpio, gpio.u32Configuration));
                    if (result == Native.IS_SUCCESS)
                    {
                        gpioConfigurations[gpio.u32Gpio] = gpio.u32Configuration;
                    }

                    return result;
                case global::uEye.IS_IO_CMD_GPIOS_GET_CONFIGURATION:
                    // A GPIO never set starts as IS_GPIO_INPUT before the driver reads it.
                    uint configuration = gpioConfigurations.TryGetValue(gpio.u32Gpio, out uint known) ? known : global::uEye.IS_GPIO_INPUT;
                    int read = Driver(c => c.GetGpioConfiguration(gpio.u32Gpio, ref configuration));
                    gpio.u32Configuration = configuration;
                    // Capabilities are always reported as input, output and I2C, not read from the
                    // driver. The structure is written back whatever the read returned.
                    gpio.u32Caps = global::uEye.IS_GPIO_INPUT | global::uEye.IS_GPIO_OUTPUT | global::uEye.IS_GPIO_I2C;
                    Marshal.StructureToPtr(gpio, pParam, false);
                    return read;
                default:
                    return Native.IS_INVALID_PARAMETER;
            }
        }
    }
}
