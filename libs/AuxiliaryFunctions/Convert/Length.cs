namespace AuxiliaryFunctions.Convert
{
    /// <summary>
    /// Conversions between metric and imperial lengths (1 inch = 25.4 mm, 1 ft = 12 inch).
    /// </summary>
    public static class Length
    {
        private const double MillimetresPerInch = 25.4;
        private const double InchesPerFoot = 12.0;
        private const double MetresPerFoot = MillimetresPerInch * InchesPerFoot / 1000.0;

        /// <summary>
        /// 1 m gives 3.2808 ft.
        /// </summary>
        public static double From_m_To_ft(double length_m)
        {
            return length_m / MetresPerFoot;
        }

        /// <summary>
        /// 0.5 ft gives 6 inch.
        /// </summary>
        public static double From_ft_To_inch(double length_ft)
        {
            return length_ft * InchesPerFoot;
        }

        /// <summary>
        /// 254 mm gives 10 inch.
        /// </summary>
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
