/*
 * Reports acquisition figures for one camera. The frame rate comes from a driver Statistics
 * object, and both temperatures come from one DeviceControl whose selector picks the sensor to
 * read. The overload values pass straight through from the Camera.
 */
namespace JalbeNix.MV.BlueFox
{
    using JalbeNix.Vision.Contracts;
    using mv.impact.acquire;
    using mv.impact.acquire.GenICam;

    /// <summary>
    /// Frame rate and temperatures read from the driver, and the state of the camera's
    /// overload handler.
    /// </summary>
    internal class CameraStatistics : IAcquisitionStatistics
    {
        private readonly Camera camera;
        private readonly Statistics statistics;
        private readonly DeviceControl deviceControl;

        public CameraStatistics(Camera camera)
        {
            this.camera = camera;
            this.statistics = new Statistics(camera.Device);
            this.deviceControl = new DeviceControl(camera.Device);
        }

        public double FramesPerSecond => this.statistics.framesPerSecond.read();

        public double SensorTemperature => this.ReadTemperature("Sensor");

        public double BoardTemperature => this.ReadTemperature("Mainboard");

        public bool OverloadHandlerActive => this.camera.OverloadHandlerActive;

        public double OverloadHandlerThreshold => this.camera.OverloadHandlerThreshold;

        public double OverloadHandlerCameraBufferFillState => this.camera.OverloadHandlerCameraBufferFillState;

        private double ReadTemperature(string selector)
        {
            // Selecting and reading are two driver calls on the same object. The lock stops
            // another temperature request from changing the selector between them, which would
            // return the other sensor's value.
            lock (this.deviceControl)
            {
                this.deviceControl.deviceTemperatureSelector.writeS(selector);
                return this.deviceControl.deviceTemperature.read();
            }
        }
    }
}
