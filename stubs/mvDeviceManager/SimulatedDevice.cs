// Stand-in for Matrix Vision's native mvDeviceManager driver: a simulated mvBlueFOX3 USB3 camera.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace mvDeviceManager
{
    /// <summary>
    /// Size, position and format of the frames the device produces at one moment.
    /// </summary>
    public struct FrameGeometry
    {
        public int Width;
        public int Height;
        public int OffsetX;
        public int OffsetY;
        public int DecimationVertical;
        public bool MirrorX;
        public bool MirrorY;
        public int BytesPerPixel;
    }

    /// <summary>
    /// One simulated camera: its feature tree (GenICam and driver settings), digital IO lines,
    /// I2C interface, a sensor timing model that limits the frame rate, settings files and the
    /// acquisition engine that fills image requests with a test pattern.
    /// </summary>
    public sealed class SimulatedDevice
    {
        /// <summary>Line time of the simulated sensor in microseconds.</summary>
        private const double RowTime_us = 4.9;
        /// <summary>Lines the sensor reads in addition to the AOI for each frame.</summary>
        private const int ReadoutOverheadRows = 16;
        /// <summary>Usable USB3 bandwidth in bytes per second; raw 8-bit pixels are sent.</summary>
        private const double LinkBytesPerSecond = 380e6;

        private readonly object sync = new object();
        private readonly Dictionary<string, Feature> features = new Dictionary<string, Feature>();
        private readonly List<Feature> order = new List<Feature>();

        public SimulatedDevice(string serial, string product, string family, int deviceId, int sensorWidth, int sensorHeight, bool isColor)
        {
            Serial = serial;
            Product = product;
            Family = family;
            DeviceId = deviceId;
            SensorWidth = sensorWidth;
            SensorHeight = sensorHeight;
            IsColor = isColor;
            Acquisition = new AcquisitionEngine(this);
            BuildFeatures();
            Acquisition.SetRequestCount((int)this["SystemSettings/RequestCount"].ReadInteger());
        }

        public string Serial { get; }
        public string Product { get; }
        public string Family { get; }
        public int DeviceId { get; }
        public int SensorWidth { get; }
        public int SensorHeight { get; }
        public bool IsColor { get; }
        public bool IsOpen { get; private set; }
        public AcquisitionEngine Acquisition { get; }

        /// <summary>
        /// The feature of the given name, e.g. "ImageFormatControl/Width".
        /// </summary>
        public Feature this[string name]
        {
            get
            {
                Feature feature;
                if (!features.TryGetValue(name, out feature))
                {
                    throw new DriverException(ErrorCodes.ComponentNotFound, $"Device {Serial} has no feature '{name}'.");
                }

                return feature;
            }
        }

        /// <summary>
        /// Opens the device with its power-up settings; opening an open device does nothing.
        /// </summary>
        public void Open()
        {
            lock (sync)
            {
                if (IsOpen)
                {
                    return;
                }

                foreach (var feature in order)
                {
                    feature.Clear();
                }

                Acquisition.SetRequestCount((int)this["SystemSettings/RequestCount"].ReadInteger());
                IsOpen = true;
            }
        }

        public void Close()
        {
            Acquisition.Stop();
            Acquisition.Reset();
            lock (sync)
            {
                IsOpen = false;
            }
        }

        /// <summary>
        /// The fastest frame rate the sensor and the USB link allow for the current AOI and
        /// exposure: the sensor reads the AOI lines while the next exposure runs, and each raw
        /// 8-bit frame has to pass the link.
        /// </summary>
        public double MaxFrameRate
        {
            get
            {
                lock (sync)
                {
                    double width = this["ImageFormatControl/Width"].ReadInteger();
                    double height = this["ImageFormatControl/Height"].ReadInteger();
                    double exposure = this["AcquisitionControl/ExposureTime"].ReadFloat();
                    double readout = (height + ReadoutOverheadRows) * RowTime_us;
                    double sensorFps = 1e6 / Math.Max(readout, exposure);
                    double linkFps = LinkBytesPerSecond / (width * height);
                    return Math.Floor(Math.Min(sensorFps, linkFps) * 100) / 100;
                }
            }
        }

        /// <summary>
        /// Time from the start of the exposure until the frame is read out, in seconds.
        /// </summary>
        public double CaptureTime_s
        {
            get
            {
                lock (sync)
                {
                    double height = this["ImageFormatControl/Height"].ReadInteger();
                    return (this["AcquisitionControl/ExposureTime"].ReadFloat() + (height + ReadoutOverheadRows) * RowTime_us) / 1e6;
                }
            }
        }

        /// <summary>
        /// The frame rate the device runs at: the configured rate, never above the maximum.
        /// </summary>
        public double FrameRate
        {
            get
            {
                lock (sync) return Math.Min(this["AcquisitionControl/AcquisitionFrameRate"].ReadFloat(), MaxFrameRate);
            }
        }

        public FrameGeometry Geometry
        {
            get
            {
                lock (sync)
                {
                    long mirrorMode = this["ImageProcessing/MirrorModeGlobal"].ReadInteger();
                    long format = this["ImageDestination/PixelFormat"].ReadInteger();
                    return new FrameGeometry
                    {
                        Width = (int)this["ImageFormatControl/Width"].ReadInteger(),
                        Height = (int)this["ImageFormatControl/Height"].ReadInteger(),
                        OffsetX = (int)this["ImageFormatControl/OffsetX"].ReadInteger(),
                        OffsetY = (int)this["ImageFormatControl/OffsetY"].ReadInteger(),
                        DecimationVertical = (int)this["ImageFormatControl/DecimationVertical"].ReadInteger(),
                        // Mirroring on the sensor and in the driver both flip the image; both
                        // together cancel out.
                        MirrorX = (this["ImageFormatControl/ReverseX"].ReadInteger() != 0) ^ ((mirrorMode & 2) != 0),
                        MirrorY = (this["ImageFormatControl/ReverseY"].ReadInteger() != 0) ^ ((mirrorMode & 1) != 0),
                        BytesPerPixel = format == 1 || (format == 0 && !IsColor) ? 1 : 4
                    };
                }
            }
        }

        public int RequestTimeout_ms
        {
            get { return (int)this["BasicDeviceSettings/ImageRequestTimeout_ms"].ReadInteger(); }
        }

        /// <summary>
        /// Writes every value that was set on the device to an XML file.
        /// </summary>
        public int SaveSettings(string fileName)
        {
            try
            {
                var root = new XElement("mvDeviceSettings",
                    new XAttribute("product", Product),
                    new XAttribute("serial", Serial));
                lock (sync)
                {
                    foreach (var feature in order.Where(f => f.IsPersistent && f.Getter == null && f.Invoker == null))
                    {
                        foreach (var stored in feature.StoredValues())
                        {
                            var element = new XElement("Feature", new XAttribute("name", feature.Name));
                            if (stored.Key.Length > 0)
                            {
                                element.Add(new XAttribute("key", stored.Key));
                            }

                            element.Add(new XAttribute("value", feature.ValueToText(stored.Value)));
                            root.Add(element);
                        }
                    }
                }

                // Plain ASCII without a byte order mark, so file checks that drop non-ASCII bytes
                // leave the file as it is.
                var settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true };
                using (var writer = XmlWriter.Create(fileName, settings))
                {
                    new XDocument(root).Save(writer);
                }

                return ErrorCodes.NoError;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                return ErrorCodes.FileAccessError;
            }
        }

        /// <summary>
        /// Puts the device back to its power-up settings and applies the values of a file written
        /// by SaveSettings. A missing file, another product's file or a value the device refuses
        /// returns an error code.
        /// </summary>
        public int LoadSettings(string fileName)
        {
            XDocument doc;
            try
            {
                doc = XDocument.Load(fileName);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                return ErrorCodes.FileAccessError;
            }
            catch (XmlException)
            {
                return ErrorCodes.InvalidSettingFile;
            }

            var root = doc.Root;
            if (root == null || root.Name != "mvDeviceSettings" || (string)root.Attribute("product") != Product)
            {
                return ErrorCodes.InvalidSettingFile;
            }

            var entries = root.Elements("Feature")
                .Select(e => new { Name = (string)e.Attribute("name"), Key = (string)e.Attribute("key") ?? string.Empty, Value = (string)e.Attribute("value") })
                .ToList();
            lock (sync)
            {
                if (Acquisition.IsRunning)
                {
                    return ErrorCodes.RequestAlreadyInUse;
                }

                foreach (var feature in order)
                {
                    feature.Clear();
                }

                try
                {
                    // Applied in the order the device declares its features, so sizes come before
                    // the offsets that depend on them.
                    foreach (var feature in order)
                    {
                        foreach (var entry in entries.Where(e => e.Name == feature.Name))
                        {
                            feature.Restore(entry.Key, entry.Value);
                        }
                    }
                }
                catch (Exception ex) when (ex is DriverException || ex is FormatException || ex is OverflowException)
                {
                    return ErrorCodes.InvalidSettingFile;
                }

                Acquisition.SetRequestCount((int)this["SystemSettings/RequestCount"].ReadInteger());
            }

            return ErrorCodes.NoError;
        }

        private void BuildFeatures()
        {
            // Device information
            String("Info/Serial", () => Serial);
            String("Info/Product", () => Product);
            String("Info/Family", () => Family);
            var state = Enum("Info/State", 1, "Absent", "Present", "Initializing", "Unreachable", "PowerDown");
            state.IsWritable = false;
            state.IsPersistent = false;
            // A fixed firmware version is reported for every simulated device, whereas a real
            // camera reports the firmware it runs.
            Computed("Info/FirmwareVersion", FeatureType.Integer, i => 0x02320000L);
            Computed("Info/DeviceID", FeatureType.Integer, i => (long)DeviceId);

            // Image format; sizes before offsets, so a settings file is applied in a valid order.
            Computed("ImageFormatControl/SensorWidth", FeatureType.Integer, i => (long)SensorWidth);
            Computed("ImageFormatControl/SensorHeight", FeatureType.Integer, i => (long)SensorHeight);
            var decimation = Integer("ImageFormatControl/DecimationVertical", 1, () => 1, () => 2, 1);
            Computed("ImageFormatControl/WidthMax", FeatureType.Integer, i => (long)SensorWidth);
            Computed("ImageFormatControl/HeightMax", FeatureType.Integer, i => HeightMax);
            var width = Integer("ImageFormatControl/Width", SensorWidth, () => 8, () => SensorWidth - this["ImageFormatControl/OffsetX"].ReadInteger(), 8);
            var height = Integer("ImageFormatControl/Height", SensorHeight, () => 2, () => HeightMax - this["ImageFormatControl/OffsetY"].ReadInteger(), 2);
            Integer("ImageFormatControl/OffsetX", 0, () => 0, () => SensorWidth - this["ImageFormatControl/Width"].ReadInteger(), 8);
            Integer("ImageFormatControl/OffsetY", 0, () => 0, () => HeightMax - this["ImageFormatControl/Height"].ReadInteger(), 2);
            Bool("ImageFormatControl/ReverseX", false);
            Bool("ImageFormatControl/ReverseY", false);
            // Decimation halves the lines the sensor can deliver; the AOI shrinks to fit.
            decimation.Changed += f => FitAoiToSensor();

            // Acquisition
            var exposure = Float("AcquisitionControl/ExposureTime", 20000, () => 10, () => 1e7);
            var frameRate = Float("AcquisitionControl/AcquisitionFrameRate", 30, () => 0.1, () => MaxFrameRate);
            // TriggerMode is only stored; the acquisition engine keeps producing frames at the
            // frame rate even when it is On, unlike a GenICam camera, which then waits for a
            // trigger.
            Enum("AcquisitionControl/TriggerMode", 0, "Off", "On");
            // A smaller maximum frame rate pulls a higher configured rate down to it.
            Action<Feature> limitFrameRate = f =>
            {
                double max = MaxFrameRate;
                if (frameRate.ReadFloat() > max) frameRate.Set(max);
            };
            width.Changed += limitFrameRate;
            height.Changed += limitFrameRate;
            exposure.Changed += limitFrameRate;
            decimation.Changed += limitFrameRate;

            // Analog
            Float("AnalogControl/Gain", 0, () => 0, () => 24);
            var balanceSelector = Enum("AnalogControl/BalanceRatioSelector", 0, "Red", "Blue");
            balanceSelector.IsPersistent = false;
            Float("AnalogControl/BalanceRatio", 1, () => 0.125, () => 8).Selectors = new[] { balanceSelector };
            Float("AnalogControl/BlackLevel", 0, () => 0, () => 255);
            Enum("AnalogControl/BlackLevelAuto", 0, "Off", "Continuous");

            // Lookup table: 4096 entries per colour, identity until written.
            var lutSelector = Enum("LUTControl/LUTSelector", 0, "Red", "Green", "Blue");
            lutSelector.IsPersistent = false;
            Bool("LUTControl/LUTEnable", false).Selectors = new[] { lutSelector };
            var lutIndex = Integer("LUTControl/LUTIndex", 0, () => 0, () => 4095, 1);
            lutIndex.IsPersistent = false;
            var lutValue = Integer("LUTControl/LUTValue", 0, () => 0, () => 4095, 1);
            lutValue.Selectors = new[] { lutSelector, lutIndex };
            lutValue.Default = (key, i) => long.Parse(key.Split('|')[1], CultureInfo.InvariantCulture);

            // Colour transformation on the device: a 3x3 matrix, identity until written.
            Bool("ColorTransformationControl/ColorTransformationEnable", false);
            var ctSelector = Enum("ColorTransformationControl/ColorTransformationValueSelector", 0, "Gain00", "Gain01", "Gain02", "Gain10", "Gain11", "Gain12", "Gain20", "Gain21", "Gain22");
            ctSelector.IsPersistent = false;
            var ctValue = Float("ColorTransformationControl/ColorTransformationValue", 0, () => -8, () => 8);
            ctValue.Selectors = new[] { ctSelector };
            ctValue.Default = (key, i) => key == "0" || key == "4" || key == "8" ? 1.0 : 0.0;

            // Digital IO: Line0..Line3 are outputs, Line4..Line7 opto-isolated inputs.
            var lineSelector = Enum("DigitalIOControl/LineSelector", 0, Enumerable.Range(0, 8).Select(n => "Line" + n).ToArray());
            lineSelector.IsPersistent = false;
            var lineMode = Computed("DigitalIOControl/LineMode", FeatureType.Integer, i => IsOutput(lineSelector.ReadInteger()) ? 1L : 0L);
            lineMode.Entries = Entries("Input", "Output");
            var lineSource = Enum("DigitalIOControl/LineSource", 0, new[] { 0L, 1, 2, 3, 10, 11, 12, 13 }, "Off", "ExposureActive", "FrameActive", "Timer1Active", "UserOutput0", "UserOutput1", "UserOutput2", "UserOutput3");
            lineSource.Selectors = new[] { lineSelector };
            // Each output follows its own user output until another source is chosen.
            lineSource.Default = (key, i) => IsOutput(long.Parse(key, CultureInfo.InvariantCulture)) ? 10L + long.Parse(key, CultureInfo.InvariantCulture) : 0L;
            lineSource.Validate = v =>
            {
                if (!IsOutput(lineSelector.ReadInteger()) && (long)v != 0)
                {
                    throw new DriverException(ErrorCodes.InvalidValue, $"Line{lineSelector.ReadInteger()} is an input; its source cannot be set.");
                }
            };
            var lineInverter = Bool("DigitalIOControl/LineInverter", false);
            lineInverter.Selectors = new[] { lineSelector };
            var userOutputSelector = Enum("DigitalIOControl/UserOutputSelector", 0, "UserOutput0", "UserOutput1", "UserOutput2", "UserOutput3");
            userOutputSelector.IsPersistent = false;
            var userOutputValue = Bool("DigitalIOControl/UserOutputValue", false);
            userOutputValue.Selectors = new[] { userOutputSelector };
            var lineStatus = Computed("DigitalIOControl/LineStatus", FeatureType.Integer, i =>
            {
                long line = lineSelector.ReadInteger();
                bool level = false;
                if (IsOutput(line))
                {
                    long source = lineSource.ReadInteger();
                    // ExposureActive, FrameActive and Timer1Active read high for the whole time
                    // acquisition runs, instead of pulsing with each exposure, frame or timer
                    // period as on a real camera.
                    level = source >= 10
                        ? userOutputValue.ReadFor((source - 10).ToString(CultureInfo.InvariantCulture)) != 0
                        : source != 0 && Acquisition.IsRunning;
                }

                // No signal is wired to the simulated inputs, so they read low.
                return level ^ (lineInverter.ReadInteger() != 0) ? 1L : 0L;
            });
            lineStatus.Entries = Entries("false", "true");

            // I2C interface of the device
            Enum("mvI2cInterfaceControl/mvI2cInterfaceSpeed", 0, "kHz_100", "kHz_400");
            Volatile(Integer("mvI2cInterfaceControl/mvI2cInterfaceDeviceAddress", 0, () => 0, () => 0x3FF, 1));
            Volatile(Integer("mvI2cInterfaceControl/mvI2cInterfaceDeviceSubAddress", -1, () => -1, () => 0xFFFF, 1));
            Volatile(Integer("mvI2cInterfaceControl/mvI2cInterfaceBytesToWrite", 0, () => 0, () => 64, 1));
            Volatile(Add("mvI2cInterfaceControl/mvI2cInterfaceBinaryBuffer", FeatureType.String));
            Add("mvI2cInterfaceControl/mvI2cInterfaceWrite", FeatureType.Method).Invoker = I2cWrite;

            // Temperatures
            var temperatureSelector = Enum("DeviceControl/DeviceTemperatureSelector", 0, "Sensor", "Mainboard");
            temperatureSelector.IsPersistent = false;
            // Temperatures are fixed values plus a constant rise while acquisition runs, not
            // readings from sensors.
            Computed("DeviceControl/DeviceTemperature", FeatureType.Float, i =>
                (temperatureSelector.ReadInteger() == 0 ? 38.0 : 36.0) + (Acquisition.IsRunning ? 4.5 : 0.0));

            // Driver side
            var requestCount = Integer("SystemSettings/RequestCount", 4, () => 1, () => 1024, 1);
            requestCount.Validate = v =>
            {
                if (Acquisition.RequestsInUse)
                {
                    throw new DriverException(ErrorCodes.RequestAlreadyInUse, "The request count cannot change while requests are in use.");
                }
            };
            requestCount.Changed += f => Acquisition.SetRequestCount((int)f.ReadInteger());
            Enum("SystemSettings/ImageProcessingOptimization", 0, "MaximizeSpeed", "MinimizeMemoryUsage");
            Enum("SystemSettings/ImageProcessingMode", 0, "Default", "ProcessLatestOnly");
            Integer("BasicDeviceSettings/ImageRequestTimeout_ms", 2000, () => 0, () => int.MaxValue, 1);
            Enum("ImageDestination/PixelFormat", 0, "Auto", "Mono8", "RGBx888Packed");
            // Bayer conversion and colour twist settings are stored but never used when frames are
            // produced.
            Enum("ImageProcessing/BayerConversionMode", 2, new[] { 0L, 1, 2, 5, 6 }, "LinearInterpolation", "AdaptiveEdgeSensing", "Auto", "AdaptiveEdgeSensingPlus", "AdaptiveHomogeneityDirected");
            Enum("ImageProcessing/MirrorModeGlobal", 0, "Off", "TopDown", "LeftRight", "TopDownAndLeftRight");
            Bool("ImageProcessing/ColorTwistEnable", false);
            for (int row = 0; row < 3; row++)
            {
                int r = row;
                var twist = Float("ImageProcessing/ColorTwistRow" + row, 0, () => -100, () => 100);
                twist.ValueCount = 4;
                twist.Default = (key, i) => i == r ? 1.0 : 0.0;
            }

            // Statistics
            Computed("Statistics/FramesPerSecond", FeatureType.Float, i => Acquisition.FramesPerSecond);
            Computed("Statistics/BandwidthConsumed", FeatureType.Integer, i => (long)Acquisition.BandwidthConsumed_KBps);
            Computed("Statistics/CaptureTime_s", FeatureType.Float, i => Acquisition.AverageCaptureTime_s);
            Computed("Statistics/ImageProcTime_s", FeatureType.Float, i => Acquisition.AverageImageProcTime_s);
        }

        private long HeightMax => SensorHeight / this["ImageFormatControl/DecimationVertical"].ReadInteger() / 2 * 2;

        private static bool IsOutput(long line) => line < 4;

        private void FitAoiToSensor()
        {
            var height = this["ImageFormatControl/Height"];
            var offsetY = this["ImageFormatControl/OffsetY"];
            if (height.ReadInteger() > HeightMax) height.Set(HeightMax);
            if (offsetY.ReadInteger() + height.ReadInteger() > HeightMax) offsetY.Set(HeightMax - height.ReadInteger());
        }

        /// <summary>
        /// Sends the first BytesToWrite bytes of the binary buffer to the addressed bus device.
        /// Every address answers on the simulated bus.
        /// </summary>
        private int I2cWrite()
        {
            var buffer = this["mvI2cInterfaceControl/mvI2cInterfaceBinaryBuffer"].Read();
            var data = buffer as byte[] ?? Encoding.GetEncoding(28591).GetBytes((string)buffer);
            long count = this["mvI2cInterfaceControl/mvI2cInterfaceBytesToWrite"].ReadInteger();
            if (count == 0 || count > data.Length)
            {
                return ErrorCodes.InvalidParameter;
            }

            // Nothing is sent: any address and any data succeed as long as the byte count is
            // valid, whereas a real I2C write can fail when no bus device answers.
            return ErrorCodes.NoError;
        }

        private Feature Add(string name, FeatureType type)
        {
            var feature = new Feature(sync, name, type);
            features.Add(name, feature);
            order.Add(feature);
            return feature;
        }

        private static Feature Volatile(Feature feature)
        {
            feature.IsPersistent = false;
            return feature;
        }

        private Feature Integer(string name, long defaultValue, Func<double> min, Func<double> max, long step)
        {
            var feature = Add(name, FeatureType.Integer);
            feature.Min = min;
            feature.Max = max;
            feature.Step = step;
            feature.Default = (key, i) => defaultValue;
            return feature;
        }

        private Feature Float(string name, double defaultValue, Func<double> min, Func<double> max)
        {
            var feature = Add(name, FeatureType.Float);
            feature.Min = min;
            feature.Max = max;
            feature.Default = (key, i) => defaultValue;
            return feature;
        }

        private Feature Bool(string name, bool defaultValue)
        {
            return Enum(name, defaultValue ? 1 : 0, "false", "true");
        }

        private Feature Enum(string name, long defaultValue, params string[] names)
        {
            return Enum(name, defaultValue, Enumerable.Range(0, names.Length).Select(n => (long)n).ToArray(), names);
        }

        private Feature Enum(string name, long defaultValue, long[] values, params string[] names)
        {
            var feature = Add(name, FeatureType.Integer);
            feature.Entries = values.Zip(names, (v, n) => new KeyValuePair<long, string>(v, n)).ToList();
            feature.Default = (key, i) => defaultValue;
            return feature;
        }

        private static List<KeyValuePair<long, string>> Entries(params string[] names)
        {
            return names.Select((n, i) => new KeyValuePair<long, string>(i, n)).ToList();
        }

        private Feature String(string name, Func<string> value)
        {
            return Computed(name, FeatureType.String, i => value());
        }

        private Feature Computed(string name, FeatureType type, Func<int, object> getter)
        {
            var feature = Add(name, type);
            feature.Getter = getter;
            feature.IsWritable = false;
            feature.IsPersistent = false;
            return feature;
        }
    }
}
