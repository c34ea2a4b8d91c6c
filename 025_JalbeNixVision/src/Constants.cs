namespace JalbeNix.Vision
{
    /// <summary>
    /// Bounds are doubles, so callers compare offsets as floating-point values; nothing here clamps
    /// or rejects values outside them.
    /// </summary>
    public static class Constants
    {
        //Reasonable min and max values for Black level offset 
        public const double BlackLevelOffsetMinimum = 0.0;
        public const double BlackLevelOffsetMaximum = 255;
    }
}
