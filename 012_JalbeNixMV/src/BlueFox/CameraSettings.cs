/*
 * Exposes one camera's acquisition settings through the shared settings contract by turning each
 * property into reads and writes on the driver properties of the wrapped Camera. Gain, black
 * level, LUT, saturation and AOI calculation go to helper objects that the constructor builds from
 * the same camera. Mirroring goes to a strategy object chosen by ApplyMirroringOnCamera. Loading
 * or saving a settings file stops a running device, runs the driver call and then restarts the
 * device. A small set of driver parameters is forced in the constructor and again after every
 * successful load, so a loaded file cannot change them.
 */
namespace JalbeNix.MV.BlueFox
{
    using System;
    using System.Linq;
    using JalbeNix.Vision.Contracts;
    using JalbeNix.Vision.Data;
    using JalbeNix.Vision.Enums;
    using JalbeNix.Vision.Exceptions;
    using mv.impact.acquire;
    using NLog;
    using System.Threading;
    using System.Drawing;

    public partial class CameraSettings : JalbeNix.Vision.Contracts.CameraSettingsBase
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Internal so that MirroringByCamera can reach the camera through the settings object that
        /// created it.
        /// </summary>
        internal readonly Camera camera;
        private bool applyMirroringOnCamera;
        /// <summary>
        /// Null until ApplyMirroringOnCamera is first assigned; MirrorUpDown and MirrorLeftRight
        /// dereference it, so that property must be set before either of them is used.
        /// </summary>
        private IMirroringControl mirroringControl;
        /// <summary>
        /// Resolved again on every access by casting CameraIO; the trigger setter writes the line
        /// source and the inverter through it.
        /// </summary>
        private mv.impact.acquire.GenICam.DigitalIOControl DigitalIOControl => (camera.CameraIO as CameraIO).DigitalIOControl;
        private SaturationHandling SaturationHandler { get; }

        /// <summary>
        /// The helpers are built before SetImmutableParams runs, and the AOI calculator receives
        /// this settings instance rather than the camera.
        /// </summary>
        public CameraSettings(Camera camera)
        {
            this.camera = camera;
            this.SaturationHandler = new SaturationHandling(camera);
            this.LUTHandling = new LUTHandling(camera);
            this.BlackLevelSettings = new BlackLevelSettings(camera);
            this.GainSettings = new GainSettings(camera);
            this.AoiCalculator = new BluefoxAoiCalculator(this);

            this.SetImmutableParams();
        }

        public override Rectangle Aoi
        {
            get
            {
                // Reads offset and size straight from the camera, so after a set it shows the
                // values the driver accepted, not the rectangle that was requested.
                return new Rectangle(
                       (int)camera.ImageFormatControl.offsetX.read(),
                       (int)camera.ImageFormatControl.offsetY.read(),
                       (int)camera.ImageFormatControl.width.read(),
                       (int)camera.ImageFormatControl.height.read()
                   );
            }
            set
            {
                // Turbo mode is vertical decimation; it is switched off so that the size is
                // written with decimation 1, and the previous state is restored at the end.
                var turbo = this.TurboModeEnabled;
                this.TurboModeEnabled = false;

                // Avoid 'may cause malfunction'-exception of AcquireAPI -> in the correct order
                camera.ImageFormatControl.offsetX.write(0);
                camera.ImageFormatControl.offsetY.write(0);

                // With both offsets at zero, width and height are clamped into the range from
                // minValue to widthMax or heightMax, e.g. a requested width of 5000 with widthMax
                // 1280 writes 1280; the offsets are written afterwards without clamping.
                camera.ImageFormatControl.width.write(Math.Max(camera.ImageFormatControl.width.minValue, Math.Min(camera.ImageFormatControl.widthMax.read(), value.Width)));
                camera.ImageFormatControl.height.write(Math.Max(camera.ImageFormatControl.height.minValue, Math.Min(camera.ImageFormatControl.heightMax.read(), value.Height)));
                camera.ImageFormatControl.offsetX.write(value.X);
                camera.ImageFormatControl.offsetY.write(value.Y);

                this.TurboModeEnabled = turbo;
            }
        }

        public override bool MirrorUpDown
        {
            get
            {
                return this.mirroringControl.GetUpDown();
            }
            set
            {
                this.mirroringControl.SetUpDown(value);
            }
        }

        public override bool MirrorLeftRight
        {
            get
            {
                return this.mirroringControl.GetLeftRight();
            }
            set
            {
                this.mirroringControl.SetLeftRight(value);
            }
        }

        public override TimeSpan ExposureTime
        {
            // The driver value is treated as microseconds, and one microsecond is ten TimeSpan
            // ticks, so 5 ms (50000 ticks) is written as 5000 and clamped into the property's
            // range by WriteValueInRange.
            get { return TimeSpan.FromTicks((long)this.camera.AcquisitionControl.exposureTime.read() * 10); }
            set { this.camera.AcquisitionControl.exposureTime.WriteValueInRange(value.Ticks / 10); }
        }

        public override bool ExternalTriggerIsEnabled
        {
            // Only the trigger mode is read back; the line source written by the setter plays no
            // part in the getter.
            get { return this.camera.AcquisitionControl.triggerMode.read() == (long)TriggerMode.itmOn; }
            set
            {
                // Both branches write the line source and a non-inverted level before switching
                // the trigger mode: Timer1Active when triggering is on, ExposureActive otherwise.
                if (value)
                {
                    this.DigitalIOControl.lineSource.writeS("Timer1Active");
                    this.DigitalIOControl.lineInverter.write(TBoolean.bFalse);
                    this.camera.AcquisitionControl.triggerMode.write((long)TriggerMode.itmOn);
                }
                else
                {
                    this.DigitalIOControl.lineSource.writeS("ExposureActive");
                    this.DigitalIOControl.lineInverter.write(TBoolean.bFalse);
                    this.camera.AcquisitionControl.triggerMode.write((long)TriggerMode.itmOff);
                }
            }
        }

        public override Size SensorSize
        {
            get
            {
                return new Size(
                   (int)this.camera.ImageFormatControl.sensorWidth.read(),
                    (int)this.camera.ImageFormatControl.sensorHeight.read()
                   );
            }

            set
            {
                throw new NotSupportedException("Sensor size cannot be set!");
            }
        }

        public override Point SensorShift
        {
            get
            {
                // Calculation not supported, return default value for each other camera (not MV!)
                return default(Point);
            }
        }

        public override string SettingsFileExtension
        {
            get { return ".xml"; }
        }

        public override AoiCalculator AoiCalculator
        {
            get;
        }

        public override double FrameRate
        {
            get { return this.camera.AcquisitionControl.acquisitionFrameRate.read(); }
            // Clamped into the driver's frame-rate range, so a later read can differ from the
            // value written.
            set { this.camera.AcquisitionControl.acquisitionFrameRate.WriteValueInRange(value); }
        }

        public override IBlackLevelSettings BlackLevelSettings { get; }

        public override IGainSettings GainSettings { get; }

        public LUTHandling LUTHandling { get; private set; }

        public override HardwareDefinitionEntry ShutterMode
        {
            get { throw new UnsupportedPropertyException(); }
            set { throw new UnsupportedPropertyException(); }
        }

        public override int ShutterModeIndex
        {
            // Always 0, since no shutter mode is exposed.
            get { return 0; }
        }

        public override double ColorSaturationByMatrixCalculation
        {
            get { throw new NotImplementedException("The value for this parameter cannot be queried from the camera."); }
            // Write-only: the value goes to the saturation helper with its second argument false.
            set { this.SaturationHandler.Apply(value, false); }
        }

        public override HardwareDefinitionEntry BayerDefinition
        {
            get
            {
                var convertionMode = camera.ImageProcessing.bayerConversionMode.read();

                // Automatic conversion is reported as linear interpolation, and the resulting mode
                // value is then used as a list position in the Bayer definitions of Definitions.
                if (convertionMode == TBayerConversionMode.bcmAuto)
                {
                    convertionMode = TBayerConversionMode.bcmLinearInterpolation;
                }
                return Definitions.Instance.BayerDefinitions.Elements[(int)convertionMode];
            }
            set
            {
                // The entry's HardwareConstant is cast directly to the driver's conversion-mode
                // enum.
                camera.ImageProcessing.bayerConversionMode.write((TBayerConversionMode)value.HardwareConstant);
            }
        }

        public override bool TurboModeEnabled
        {
            get { return this.camera.ImageFormatControl.decimationVertical.read() > 1; }
            set
            {
                // Skips the write when the state is unchanged; enabling sets vertical decimation
                // to 2 and disabling sets it to 1.
                if (value == this.TurboModeEnabled) return;
                this.camera.ImageFormatControl.decimationVertical.write(value ? 2 : 1);
            }
        }

        protected bool ShutterModeSupported
        {
            get { return false; }
        }

        protected bool CurrentBayerDefinitionSupported
        {
            get { return false; }
        }

        public override ColorSaturationUVParameter ColorSaturationUVChannelBased
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        protected bool ColorSaturationUVChannelBasedSupported
        {
            get { return false; }
        }

        public override IAoiSettings AoiSettings { get; set; }

        public override bool ApplyMirroringOnCamera
        {
            get { return this.applyMirroringOnCamera; }
            set
            {
                this.applyMirroringOnCamera = value;
                // When true, mirroring goes through MirroringByCamera, which writes the sensor
                // reverse flags and turns off the driver's global mirror mode.
                if (value)
                {
                    this.mirroringControl = new MirroringByCamera(this);
                }
                else
                {
                    this.mirroringControl = new MirroringByDriver(this);
                }
            }
        }

        public override void ApplyAoi(int desiredHeight, int verticalOffset, out int realHeight)
        {
            int realOffset,
                realWidth;
            // The calculator turns the desired height and offset into a rectangle, and realOffset
            // and realWidth are discarded. realHeight is read back from the camera, so it reflects
            // the clamping done by the Aoi setter.
            this.Aoi = this.AoiCalculator.Calculate(desiredHeight, verticalOffset, out realOffset, out realWidth);
            realHeight = this.Aoi.Height;
        }

        public override void Load(string fileName)
        {
            // A missing file fails before the device is stopped.
            if (!FileValidator.CheckFile(fileName))
            {
                throw new BlueFoxCameraException($"Settings file '{fileName}' for camera '{camera.SerialNumber} does not exist!", null);
            }

            FileValidator.Validate(fileName, true);
            this.StopRequiredInvoker(fileName, (f) =>
            {
                var ret = camera.FunctionInterface.loadSetting(f, TStorageFlag.sfFile);
                if (Camera.IsError(ret))
                {
                    // Restore file from backup since we get a (possibly unrecognised) compile error.
                    FileValidator.MakeBackupWithTimestamp(f);
                    // The load is retried at most once, and only if Restore reports success;
                    // otherwise the last error code goes into the exception.
                    bool success = FileValidator.Restore(f);
                    if (success)
                    {
                        ret = camera.FunctionInterface.loadSetting(f, TStorageFlag.sfFile);
                        success = !Camera.IsError(ret);
                    }
                    if (!success)
                    {
                        throw new BlueFoxCameraException(ret, camera.SerialNumber, $"Failed to load camera settings '{f}'!");
                    }
                }

                // Reached only after a load the driver accepted, either the first attempt or the
                // retry.
                FileValidator.Backup(f);

                // Overload last loaded settings with predefined needed settings
                this.SetImmutableParams();

                // base.Load runs after the immutable parameters are reapplied and while the device
                // is still stopped.
                base.Load(f);
            });
        }

        public override void Save()
        {
            base.Save();
        }

        public override void Save(string fileName)
        {
            this.StopRequiredInvoker(fileName, (f) =>
            {
                int ret = 0;

                int i = 0;
                // Makes up to ten attempts, 30 ms apart. i ends as the number of failed attempts
                // before the one that worked, e.g. success on the third attempt leaves i at 2 and
                // logs a warning; if all ten attempts fail, i is 10 and the last error is thrown.
                for (i = 0; i < 10; i++)
                {
                    ret = camera.FunctionInterface.saveSetting(f, TStorageFlag.sfFile);

                    if (!Camera.IsError(ret)) break;

                    Thread.Sleep(30);
                }

                if (Camera.IsError(ret))
                {
                    throw new BlueFoxCameraException(ret, camera.SerialNumber, $"Failed to save camera settings '{f}'!");
                }
                if (i > 0)
                {
                    log.Warn($"Required {i} times to save settings of camera {camera.SerialNumber}!");
                }
            });
        }

        /// <summary>
        /// If the camera is streaming, we need to stop it before doing anything like loading or saving a file.
        /// After the action, we start the camera again, if it was running before.
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="a">The action to perform, either load or save.</param>
        private void StopRequiredInvoker(string fileName, Action<string> a)
        {
            // Whether the device was running is captured first, so it is restarted only if it was
            // running before the action.
            var deviceStarted = camera.DeviceStarted;
            // Stop device before loading settings otherwise the buffer will be reallocated later
            if (deviceStarted)
            {
                camera.StopDevice();
            }

            a.Invoke(fileName);

            if (deviceStarted)
            {
                camera.StartDevice();
            }
        }

        /// <summary>
        /// In case of driver errors we do it without integration into the last saved setting structure,
        /// which could be reset to a default value. They will not be shown on the GUI, but used internally
        /// </summary>
        private void SetImmutableParams()
        {
            SetImmutableParam(() => camera.BasicDeviceSettings.imageRequestTimeout_ms.write(0));

            // Avoid driver internal overlapping of image buffers, which cannot released in time of Vision
            SetImmutableParam(() => camera.SystemSettings.imageProcessingOptimization.write(TImageProcessingOptimization.ipoMaximizeSpeed));
            SetImmutableParam(() => camera.SystemSettings.imageProcessingMode.write(TImageProcessingMode.ipmDefault));
        }

        /// <summary>
        /// Each parameter is set in its own guarded call, so an exception on one is logged and the
        /// rest are still written, and neither the constructor nor Load fails because of them.
        /// </summary>
        private void SetImmutableParam(Action setterAction)
        {
            try
            {
                setterAction.Invoke();
            }
            catch (Exception e)
            {
                log.Error(e, "Failed to set immutable parameter.");
            }
        }
    }
}
