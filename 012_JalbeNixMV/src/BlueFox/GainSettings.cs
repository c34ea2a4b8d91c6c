/*
 * Maps the camera's analog gain onto an integer UI scale of 0 to 100, and its red and blue balance
 * ratios onto 0 to 255. Each scale factor is the UI maximum divided by the driver property's
 * range, computed once in the constructor. Red and blue share one balanceRatio property, so every
 * access first writes the selector for its channel.
 */
namespace JalbeNix.MV.BlueFox
{
    using System;
    using mv.impact.acquire;
    using mv.impact.acquire.GenICam;
    using JalbeNix.Vision.Contracts;
    using JalbeNix.Vision.Data;
    using JalbeNix.Vision.Exceptions;

    internal class GainSettings : IGainSettings
    {
        private const string red = "Red";
        private const string blue = "Blue";
        private const double uiMaxValueGain = 100.0;
        private const double uiMaxValueRedBlue = 255.0;
        private readonly Camera camera;
        private readonly double scalingMasterGain;
        private readonly double scalingRed;
        private readonly double scalingBlue;

        private AnalogControl AnalogControl => this.camera.AnalogControl;

        public GainSettings(Camera camera)
        {
            this.camera = camera;
            this.scalingMasterGain = GetScaling(uiMaxValueGain, AnalogControl.gain.minValue, AnalogControl.gain.maxValue);
            // Each channel's range is read after selecting that channel; the selector is left on
            // Blue afterwards.
            this.AnalogControl.balanceRatioSelector.writeS(red);
            this.scalingRed = GetScaling(uiMaxValueRedBlue, this.AnalogControl.balanceRatio.minValue, this.AnalogControl.balanceRatio.maxValue);
            this.AnalogControl.balanceRatioSelector.writeS(blue);
            this.scalingBlue = GetScaling(uiMaxValueRedBlue, this.AnalogControl.balanceRatio.minValue, this.AnalogControl.balanceRatio.maxValue);
        }

        /// <summary>
        /// Only stored; no driver property is written.
        /// </summary>
        public bool BoostEnabled { get; set; } = false;

        public int MasterGain
        {
            // Example: a driver range of 0 to 20 gives a scaling of 5, so a gain of 12 reads as 60
            // and writing 60 writes 12. Reads are capped at the UI maximum and truncated toward
            // zero, and writes are clamped to the driver range.
            get { return this.DriverToUI(this.AnalogControl.gain.read(), this.scalingMasterGain, uiMaxValueGain); }
            set { this.AnalogControl.gain.WriteValueInRange(this.UIToDriver(value, this.scalingMasterGain)); }
        }

        public int RedGain
        {
            get
            {
                // The selector must be written before the read, since balanceRatio returns
                // whichever channel was selected last.
                this.AnalogControl.balanceRatioSelector.writeS(red);
                return this.DriverToUI(this.AnalogControl.balanceRatio.read(), this.scalingRed, uiMaxValueRedBlue);
            }
            set
            {
                this.AnalogControl.balanceRatioSelector.writeS(red);
                this.AnalogControl.balanceRatio.WriteValueInRange(this.UIToDriver(value, this.scalingRed));
            }
        }

        public int GreenGain
        {
            get { throw new UnsupportedPropertyException(); }
            set { throw new UnsupportedPropertyException(); }
        }

        public int BlueGain
        {
            get
            {
                this.AnalogControl.balanceRatioSelector.writeS(blue);
                return this.DriverToUI(this.AnalogControl.balanceRatio.read(), this.scalingBlue, uiMaxValueRedBlue);
            }
            set
            {
                this.AnalogControl.balanceRatioSelector.writeS(blue);
                this.AnalogControl.balanceRatio.WriteValueInRange(this.UIToDriver(value, this.scalingBlue));
            }
        }

        protected bool GreenGainSupported { get { return false; } }

        protected bool BoostEnabledSupported { get { return false; } }

        private double GetScaling(double uiMax, double valueMin, double valueMax)
        {
            return uiMax / (valueMax - valueMin);
        }

        private int DriverToUI(double gain, double scaling, double maximum)
        {
            return (int)Math.Min(maximum, gain * scaling);
        }

        private double UIToDriver(double value, double scaling)
        {
            return value / scaling;
        }
    }
}
