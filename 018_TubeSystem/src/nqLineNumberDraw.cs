/*
 * Holds where and how large to draw a frame's line number on the first camera stripe.
 * CameraStreamWriter.Record reads these fields and draws nothing when isEnabled is false.
 */
namespace TubeSystem.CameraLiveStream
{
    public class nqLineNumberDraw
    {
        public bool isEnabled;

        public int xPosition;

        public int yPosition;

        public int digits;

        public int space;

        /// <summary>
        /// Leaves isEnabled false, so nothing is drawn.
        /// </summary>
        protected internal nqLineNumberDraw()
        {

        }

        public nqLineNumberDraw(bool aIsEnabled, int aX, int aY, int aDigits, int aSpace)
        {
            this.isEnabled = aIsEnabled;
            this.xPosition = aX;
            this.yPosition = aY;
            this.digits = aDigits;
            this.space = aSpace;
        }
    }
}
