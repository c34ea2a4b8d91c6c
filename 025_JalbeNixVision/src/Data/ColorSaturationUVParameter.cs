namespace JalbeNix.Vision.Data
{
    /// <summary>
    /// The U and V color saturation parameters used in the calculation in 
    /// each color channel.
    /// </summary>
    public class ColorSaturationUVParameter
    {
        /// <summary>
        /// Values are stored as given, with no range check.
        /// </summary>
        public ColorSaturationUVParameter(int u, int v)
        {
            SaturationU = u;
            SaturationV = v;
        }

        public int SaturationU { get; private set; }
        public int SaturationV { get; private set; }
    }
}
