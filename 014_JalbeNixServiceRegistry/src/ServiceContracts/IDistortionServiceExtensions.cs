/*
 * Signed millimetre distance between two pixel positions, through the inside mapping.
 */
namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public static class IDistortionServiceExtensions
    {
        public static double GetDistanceMM(this IDistortionService me, int posPX1, int posPX2, bool rotated)
        {
            double pos1 = me.GetAbsolutePositionInsideMM(posPX1, rotated);
            // Result is second minus first, so it is negative when posPX2 maps to fewer
            // millimetres.
            return me.GetAbsolutePositionInsideMM(posPX2, rotated) - pos1;
        }
    }
}
