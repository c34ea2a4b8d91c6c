namespace JalbeNix.MV.BlueFox
{
    using System;
    using JalbeNix.Vision.Contracts;
    using JalbeNix.Vision.Enums;
    using mv.impact.acquire;
    using mv.impact.acquire.GenICam;
    using mv.impact.acquire.helper;
    using NLog;

    /// <summary>
    /// One opened mvBlueFOX camera. Every driver request gets an image buffer of its own, large
    /// enough for the biggest stripe (see InitializeImageMemory); the driver delivers RGBx888
    /// pixels into it. Free requests are queued again before each wait, so a stripe goes back to
    /// the camera once its holder unlocks it.
    /// </summary>
    public class Camera : CameraBase, IAcquisitionDevice
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Bytes per pixel of the delivered images (RGBx888Packed).
        /// </summary>
        internal const int BytesPerPixel = 4;

        private const int BufferAlignment = 64;

        /// <summary>
        /// Requests used when StartDevice runs before InitializeImageMemory.
        /// </summary>
        private const int DefaultNumberOfBuffers = 4;

        /// <summary>
        /// Buffer fill state above which two of three stripes are dropped instead of one.
        /// </summary>
        private const double NearlyFullFillState = 0.97;

        private const double DefaultOverloadThreshold = 0.93;

        private readonly IOverloadHandlerSettings overloadHandlerSettings;
        private readonly DeviceStatusCallback deviceStatusCallback;
        private readonly ImageDestination imageDestination;
        private readonly object bufferLock = new object();
        private UserSuppliedHeapBuffer[] buffers = new UserSuppliedHeapBuffer[0];
        private Request[] requests = new Request[0];
        private CameraStripe[] stripes = new CameraStripe[0];
        private int imageBufferHeight;
        private int stripesSinceOverloadCheck;
        private int overloadSkipCounter;
        private bool disposed;

        public Camera(string serialNumber, Version driverVersion, IOverloadHandlerSettings overloadHandlerSettings)
        {
            this.Device = DeviceManager.getDeviceBySerial(serialNumber);
            if (this.Device == null)
            {
                throw new BlueFoxCameraException($"Camera '{serialNumber}' is not attached!", null);
            }

            this.Device.open();
            this.CurrentDriverVersion = driverVersion;
            this.overloadHandlerSettings = overloadHandlerSettings;
            this.FunctionInterface = new FunctionInterface(this.Device);
            this.ImageFormatControl = new ImageFormatControl(this.Device);
            this.AcquisitionControl = new AcquisitionControl(this.Device);
            this.AnalogControl = new AnalogControl(this.Device);
            this.ImageProcessing = new ImageProcessing(this.Device);
            this.BasicDeviceSettings = new BasicDeviceSettings(this.Device);
            this.SystemSettings = new SystemSettings(this.Device);
            this.imageDestination = new ImageDestination(this.Device);
            this.imageDestination.pixelFormat.write(TImageDestinationPixelFormat.idpfRGBx888Packed);

            this.CameraIO = new CameraIO(this);
            this.Statistics = new CameraStatistics(this);
            this.Settings = new CameraSettings(this);
            // Mirroring goes to the sensor until the owner chooses, so the mirror properties work
            // from the start.
            this.Settings.ApplyMirroringOnCamera = true;

            this.deviceStatusCallback = new DeviceStatusCallback(this);
            this.deviceStatusCallback.registerComponent(this.Device.state);
            log.Info($"Opened camera {this.Model} {this.SerialNumber}, firmware {this.Firmware}.");
        }

        public event Action<DeviceStatus> DeviceStatusChanged;

        public Device Device { get; }

        public FunctionInterface FunctionInterface { get; }

        public ImageFormatControl ImageFormatControl { get; }

        public AcquisitionControl AcquisitionControl { get; }

        public AnalogControl AnalogControl { get; }

        public ImageProcessing ImageProcessing { get; }

        public BasicDeviceSettings BasicDeviceSettings { get; }

        public SystemSettings SystemSettings { get; }

        public CameraSettings Settings { get; }

        ICameraSettings IAcquisitionDevice.Settings => this.Settings;

        public ICameraIO CameraIO { get; }

        public IAcquisitionStatistics Statistics { get; }

        public IDeviceDefinitions DeviceDefinitions => Definitions.Instance;

        public bool IsGrayScale => DeviceDefinitions.BayerDefinitions.DisplayNames.Length == 0;

        public string SerialNumber => this.Device.serial.readS();

        public string Model => this.Device.product.readS();

        public string Firmware => this.Device.firmwareVersion;

        public int DeviceID => this.Device.deviceID.read();

        public Version CurrentDriverVersion { get; }

        public DeviceType DeviceType => DeviceType.Bluefox;

        /// <summary>
        /// The I2C channel created last by CreateI2cObject; null before the first one.
        /// </summary>
        public I2C I2C { get; private set; }

        internal bool OverloadHandlerActive { get; private set; }

        internal double OverloadHandlerCameraBufferFillState { get; private set; }

        /// <summary>
        /// Fill state at which the overload handler starts; 0.93 unless the settings give a value
        /// between 0 and 1.
        /// </summary>
        internal double OverloadHandlerThreshold
        {
            get
            {
                var threshold = this.overloadHandlerSettings?.MaximumCameraBufferFillStatusPercentageBeforeStopProcessingImages ?? 0;
                return threshold > 0 && threshold <= 1 ? threshold : DefaultOverloadThreshold;
            }
        }

        /// <summary>
        /// Driver calls return 0 on success and negative error codes.
        /// </summary>
        public static bool IsError(int result)
        {
            return result < (int)TDMR_ERROR.DMR_NO_ERROR;
        }

        /// <summary>
        /// Allocates one buffer per request for images of the full sensor width and up to
        /// imageBufferHeight lines (or the current AOI, if higher). A running camera is stopped
        /// meanwhile and started again.
        /// </summary>
        public void InitializeImageMemory(int numberOfBuffers, int imageBufferHeight)
        {
            if (numberOfBuffers < 1 || imageBufferHeight < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(numberOfBuffers), "At least one buffer of at least one line is needed.");
            }

            var started = this.DeviceStarted;
            if (started)
            {
                this.StopDevice();
            }

            this.imageBufferHeight = imageBufferHeight;
            this.AllocateBuffers(numberOfBuffers);

            if (started)
            {
                this.StartDevice();
            }
        }

        /// <summary>
        /// Makes sure every request has a buffer that holds the current image, queues all free
        /// requests and starts the acquisition.
        /// </summary>
        public override void StartDevice()
        {
            if (this.DeviceStarted)
            {
                return;
            }

            lock (this.bufferLock)
            {
                if (this.buffers.Length == 0)
                {
                    this.AllocateBuffers(DefaultNumberOfBuffers);
                }
                else if (this.buffers[0].Size < this.Settings.FullImageSize || this.SystemSettings.requestCount.read() != this.buffers.Length)
                {
                    // The AOI outgrew the buffers, or a loaded settings file changed the request
                    // count.
                    log.Info($"Reallocating the image buffers of camera {this.SerialNumber} for the current AOI.");
                    this.AllocateBuffers(this.buffers.Length);
                }
            }

            this.QueueFreeRequests();
            var result = this.FunctionInterface.acquisitionStart();
            if (IsError(result))
            {
                throw new BlueFoxCameraException(result, this.SerialNumber, "Failed to start the acquisition!");
            }

            this.RefreshOverloadHandler();
            base.StartDevice();
        }

        /// <summary>
        /// Stops the acquisition and takes back the queued requests; stripes still held stay
        /// locked until unlocked.
        /// </summary>
        public override void StopDevice()
        {
            this.FunctionInterface.acquisitionStop();
            this.FunctionInterface.imageRequestReset(0, 0);
            base.StopDevice();
        }

        /// <summary>
        /// Waits for the next stripe. A request without a complete image is given back and counts
        /// as a timeout, or as needing a restart when the AOI no longer fits the buffers. While
        /// the overload handler is active, stripes are dropped and reported as overload.
        /// </summary>
        public AcquisitionResult WaitForImage(TimeSpan duration, out ICameraStripe stripe)
        {
            stripe = null;
            if (this.DeviceStarted)
            {
                this.QueueFreeRequests();
            }

            var nr = this.FunctionInterface.imageRequestWaitFor((int)Math.Max(0, Math.Min(int.MaxValue, duration.TotalMilliseconds)));
            if (!this.FunctionInterface.isRequestNrValid(nr))
            {
                if (nr == (int)TDMR_ERROR.DEV_WAIT_FOR_REQUEST_FAILED)
                {
                    return AcquisitionResult.Timeout;
                }

                log.Error(BlueFoxCameraException.GetErrorText(nr, this.SerialNumber));
                return AcquisitionResult.RestartNecessary;
            }

            var cameraStripe = this.GetStripe(nr);
            var request = cameraStripe.Request;
            if (!request.isOK)
            {
                request.unlock();
                var tooSmall = cameraStripe.Buffer != null && cameraStripe.Buffer.Size < this.Settings.FullImageSize;
                log.Warn($"Request {nr} of camera {this.SerialNumber} returned without an image{(tooSmall ? ": the AOI is larger than the image buffers" : string.Empty)}.");
                return tooSmall ? AcquisitionResult.RestartNecessary : AcquisitionResult.Timeout;
            }

            cameraStripe.Data = request.imageData.read();
            cameraStripe.TimeStamp = TimeSpan.FromTicks(request.infoTimeStamp_us.read() * 10);

            if (this.SkipForOverload())
            {
                request.unlock();
                return AcquisitionResult.Overload;
            }

            stripe = cameraStripe;
            return AcquisitionResult.Success;
        }

        /// <summary>
        /// Gives every stripe still held back to the driver.
        /// </summary>
        public void UnlockAllBuffers()
        {
            lock (this.bufferLock)
            {
                foreach (var request in this.requests)
                {
                    if (request.requestState.read() == TRequestState.rsReady)
                    {
                        request.unlock();
                    }
                }
            }

            if (this.DeviceStarted)
            {
                this.QueueFreeRequests();
            }
        }

        /// <summary>
        /// Time the driver may take to fill a request before returning it empty.
        /// </summary>
        public void SetTimeout(TimeSpan duration)
        {
            this.BasicDeviceSettings.imageRequestTimeout_ms.write((int)Math.Max(0, Math.Min(int.MaxValue, duration.TotalMilliseconds)));
        }

        /// <summary>
        /// Stops the camera and frees the image buffers; the device stays open until Dispose.
        /// </summary>
        public void ExitCamera()
        {
            this.StopDevice();
            lock (this.bufferLock)
            {
                this.FreeBuffers();
            }
        }

        public II2C CreateI2cObject(byte i2cDeviceAddress)
        {
            this.I2C = new I2C(this, i2cDeviceAddress);
            return this.I2C;
        }

        /// <summary>
        /// The stripe of a request number, or null for a number without a buffer.
        /// </summary>
        public ICameraStripe GetStripeById(int id)
        {
            lock (this.bufferLock)
            {
                return id >= 0 && id < this.stripes.Length ? this.stripes[id] : null;
            }
        }

        public void NotifyDeviceStatusChanged(DeviceStatus status)
        {
            log.Info($"Camera {this.Device.serial.readS()} is {status}.");
            this.DeviceStatusChanged?.Invoke(status);
        }

        /// <summary>
        /// Starts the overload handler anew, e.g. after its settings changed.
        /// </summary>
        public void RefreshOverloadHandler()
        {
            this.OverloadHandlerActive = false;
            this.OverloadHandlerCameraBufferFillState = 0;
            this.stripesSinceOverloadCheck = 0;
            this.overloadSkipCounter = 0;
        }

        public void Dispose()
        {
            if (this.disposed)
            {
                return;
            }

            this.disposed = true;
            this.ExitCamera();
            this.deviceStatusCallback.Dispose();
            this.Device.close();
            log.Info($"Closed camera {this.SerialNumber}.");
        }

        private void QueueFreeRequests()
        {
            while (this.FunctionInterface.imageRequestSingle() == (int)TDMR_ERROR.DMR_NO_ERROR)
            {
            }
        }

        private CameraStripe GetStripe(int nr)
        {
            lock (this.bufferLock)
            {
                if (nr >= this.stripes.Length)
                {
                    // A request beyond the buffers allocated here (a loaded settings file raised
                    // the request count) fills driver memory.
                    Array.Resize(ref this.stripes, nr + 1);
                }

                return this.stripes[nr] ?? (this.stripes[nr] = new CameraStripe(this, null, nr));
            }
        }

        /// <summary>
        /// One buffer per request, sized for the full sensor width and the larger of the buffer
        /// height and the current AOI height.
        /// </summary>
        private void AllocateBuffers(int numberOfBuffers)
        {
            lock (this.bufferLock)
            {
                this.FreeBuffers();
                var lines = Math.Max(this.imageBufferHeight, this.Settings.Aoi.Height);
                var size = checked((int)this.ImageFormatControl.widthMax.read() * lines * BytesPerPixel);
                this.SystemSettings.requestCount.write(numberOfBuffers);
                this.buffers = new UserSuppliedHeapBuffer[numberOfBuffers];
                this.requests = new Request[numberOfBuffers];
                this.stripes = new CameraStripe[numberOfBuffers];
                for (int i = 0; i < numberOfBuffers; i++)
                {
                    this.buffers[i] = new UserSuppliedHeapBuffer(size, BufferAlignment);
                    this.requests[i] = this.FunctionInterface.getRequest(i);
                    var result = this.requests[i].attachUserBuffer(this.buffers[i].BufferPointer, this.buffers[i].Size);
                    if (IsError(result))
                    {
                        throw new BlueFoxCameraException(result, this.SerialNumber, $"Failed to attach image buffer {i}!");
                    }

                    this.stripes[i] = new CameraStripe(this, this.buffers[i], i);
                }

                log.Info($"Camera {this.SerialNumber}: {numberOfBuffers} image buffers of {size} bytes.");
            }
        }

        private void FreeBuffers()
        {
            this.FunctionInterface.imageRequestReset(0, 0);
            for (int i = 0; i < this.requests.Length; i++)
            {
                this.requests[i].unlock();
                this.requests[i].detachUserBuffer();
                this.buffers[i].Dispose();
            }

            this.buffers = new UserSuppliedHeapBuffer[0];
            this.requests = new Request[0];
            this.stripes = new CameraStripe[0];
        }

        /// <summary>
        /// Checks the buffer fill state every so many stripes. Above the threshold the handler
        /// becomes active and, if frame skipping is enabled, drops one stripe in three (two in
        /// three when nearly full) until fewer requests than the restart limit are in use.
        /// </summary>
        private bool SkipForOverload()
        {
            var settings = this.overloadHandlerSettings;
            if (settings == null)
            {
                return false;
            }

            if (++this.stripesSinceOverloadCheck >= Math.Max(1, settings.CheckOverloadStatusEverySoManyStripes))
            {
                this.stripesSinceOverloadCheck = 0;
                this.UpdateOverloadState(settings);
            }

            if (!this.OverloadHandlerActive || !settings.DriverSkipOverloadFramesEnabled)
            {
                return false;
            }

            this.overloadSkipCounter++;
            return this.OverloadHandlerCameraBufferFillState >= NearlyFullFillState
                ? this.overloadSkipCounter % 3 != 0
                : this.overloadSkipCounter % 3 == 0;
        }

        private void UpdateOverloadState(IOverloadHandlerSettings settings)
        {
            int inUse = 0;
            int total;
            lock (this.bufferLock)
            {
                total = this.requests.Length;
                foreach (var request in this.requests)
                {
                    if (request.requestState.read() == TRequestState.rsReady)
                    {
                        inUse++;
                    }
                }
            }

            if (total == 0)
            {
                return;
            }

            this.OverloadHandlerCameraBufferFillState = (double)inUse / total;
            if (!this.OverloadHandlerActive && this.OverloadHandlerCameraBufferFillState > this.OverloadHandlerThreshold)
            {
                this.OverloadHandlerActive = true;
                log.Warn($"Camera {this.SerialNumber}: {inUse} of {total} image buffers are full, overload handler active.");
            }
            else if (this.OverloadHandlerActive && inUse < settings.MaximumNumberOfRequestsInUseBeforeStartProcessingImagesAgain)
            {
                this.OverloadHandlerActive = false;
                log.Info($"Camera {this.SerialNumber}: {inUse} of {total} image buffers in use, overload handler inactive.");
            }
        }
    }
}
