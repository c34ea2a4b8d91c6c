namespace JalbeNix.MV.BlueFox
{
    using System;
    using JalbeNix.Vision;
    using JalbeNix.Vision.Contracts;
    using mv.impact.acquire.GenICam;

    /// <summary>
    /// Black level of the sensor: automatic ("Continuous") or a manual offset, which is limited
    /// to the common offset range and to the camera's range.
    /// </summary>
    internal class BlackLevelSettings : IBlackLevelSettings
    {
        private const string autoOff = "Off";
        private const string autoContinuous = "Continuous";
        private readonly Camera camera;

        public BlackLevelSettings(Camera camera)
        {
            this.camera = camera;
        }

        private AnalogControl AnalogControl => this.camera.AnalogControl;

        public bool AutoModeEnabled
        {
            get { return this.AnalogControl.blackLevelAuto.readS() != autoOff; }
            set { this.AnalogControl.blackLevelAuto.writeS(value ? autoContinuous : autoOff); }
        }

        public double Offset
        {
            get { return this.AnalogControl.blackLevel.read(); }
            set { this.AnalogControl.blackLevel.WriteValueInRange(Math.Max(Constants.BlackLevelOffsetMinimum, Math.Min(Constants.BlackLevelOffsetMaximum, value))); }
        }
    }
}
