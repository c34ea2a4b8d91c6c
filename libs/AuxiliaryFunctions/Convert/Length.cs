namespace AuxiliaryFunctions.Convert
{
    /// <summary>
    /// Conversions between the units of length the windows show: metres, feet and inches
    /// (1 ft = 0.3048 m = 12 in, 1 in = 25.4 mm).
    /// </summary>
    public static class Length
    {
        public const double MetresPerFoot = 0.3048;

        public const double InchesPerFoot = 12.0;

        public static double From_m_To_ft(this double length_m)
        {
            return length_m / MetresPerFoot;
        }

        public static double From_ft_To_m(this double length_ft)
        {
            return length_ft * MetresPerFoot;
        }

        public static double From_ft_To_inch(double length_ft)
        {
            return length_ft * InchesPerFoot;
        }

        public const double MillimetresPerInch = 25.4;

        public static double From_mm_To_inch(double length_mm)
        {
            return length_mm / MillimetresPerInch;
        }

        public static double From_inch_To_mm(double length_inch)
        {
            return length_inch * MillimetresPerInch;
        }
    }
}
