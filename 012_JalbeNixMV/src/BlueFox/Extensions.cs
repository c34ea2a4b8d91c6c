/*
 * Clamps a value into the property's range before writing, e.g. 150 with a range of 0 to 100
 * writes 100.
 */
namespace JalbeNix.MV.BlueFox
{
    using System;
    using mv.impact.acquire;

    internal static class Extensions
    {
        public static void WriteValueInRange(this PropertyF prop, double value)
        {
            prop.write(Math.Max(prop.minValue, Math.Min(prop.maxValue, value)));
        }
    }
}
