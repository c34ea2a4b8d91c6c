namespace JalbeNix.MV.BlueFox
{
    using JalbeNix.Vision.Contracts;
    using mv.impact.acquire;
    using mv.impact.acquire.GenICam;

    /// <summary>
    /// Flash output and trigger input of the camera's digital IO. The flash output line stays
    /// selected, so line settings written elsewhere (the trigger's line source) land on it.
    /// </summary>
    public class CameraIO : ICameraIO
    {
        /// <summary>
        /// Output line the flash is wired to; Line0..Line3 are outputs.
        /// </summary>
        private const long FlashOutputLine = 0;

        /// <summary>
        /// Input line the trigger is wired to; Line4..Line7 are inputs.
        /// </summary>
        private const long TriggerInputLine = 4;

        /// <summary>
        /// User output that drives the flash line while it is in manual mode.
        /// </summary>
        private const string FlashUserOutput = "UserOutput0";

        private readonly object sync = new object();

        public CameraIO(Camera camera)
        {
            this.DigitalIOControl = new DigitalIOControl(camera.Device);
            this.DigitalIOControl.lineSelector.write(FlashOutputLine);
        }

        public DigitalIOControl DigitalIOControl { get; }

        /// <summary>
        /// Reads the level of the flash line. Setting writes the user output behind it, which
        /// shows on the line only while its source is that user output (manual mode).
        /// </summary>
        public bool FlashOutputSignalStateIsSet
        {
            get
            {
                lock (this.sync)
                {
                    this.DigitalIOControl.lineSelector.write(FlashOutputLine);
                    return this.DigitalIOControl.lineStatus.read() == TBoolean.bTrue;
                }
            }

            set
            {
                lock (this.sync)
                {
                    this.DigitalIOControl.userOutputSelector.writeS(FlashUserOutput);
                    this.DigitalIOControl.userOutputValue.write(value ? TBoolean.bTrue : TBoolean.bFalse);
                    this.DigitalIOControl.lineSelector.write(FlashOutputLine);
                }
            }
        }

        public bool TriggerInputSignalStateIsSet
        {
            get
            {
                lock (this.sync)
                {
                    this.DigitalIOControl.lineSelector.write(TriggerInputLine);
                    var isSet = this.DigitalIOControl.lineStatus.read() == TBoolean.bTrue;
                    this.DigitalIOControl.lineSelector.write(FlashOutputLine);
                    return isSet;
                }
            }
        }
    }
}
