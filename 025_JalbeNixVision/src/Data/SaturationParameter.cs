/*
 * Carries a pair of integer saturation values, U and V, which only the constructor sets.
 */
namespace JalbeNix.Vision.Data
{
    public class SaturationParameter
    {       
        public SaturationParameter(int u, int v)
        {
            SaturationU = u;
            SaturationV = v;
            
        }

        public int SaturationU { get; private set; }
        public int SaturationV { get; private set; }
    }
}
