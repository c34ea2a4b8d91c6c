/*
 * Abstract base for strategies that turn a desired height and vertical offset into an AOI
 * rectangle and two out values, keeping the settings for derived classes.
 */
using System.Drawing;

namespace JalbeNix.Vision.Contracts
{
    public abstract class AoiCalculator
    {
        protected ICameraSettings settings;
        public abstract Rectangle Calculate(int desiredHeight, int verticalOffset, out int uncorrectedTop, out int numberOfLinesToSkip);
        public AoiCalculator(ICameraSettings settings)
        {
            this.settings = settings;
        }
    }
}
