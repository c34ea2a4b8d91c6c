namespace Brilato.Core
{
    /// <summary>
    /// Settings of the processing of the inspection zones (GD.SystemSettings).
    /// </summary>
    public class ZoneProcessingConfiguration
    {
        public MagicWandToolSettings MagicWandToolSettings { get; set; } = new MagicWandToolSettings();
    }

    /// <summary>
    /// The magic wand that selects an area of like colour: after the fill, holes up to
    /// FillingHoleSizeInPixel are closed and the area grows by ExpansionSizeInPixel.
    /// </summary>
    public class MagicWandToolSettings
    {
        public int ExpansionSizeInPixel { get; set; } = 2;
        public int FillingHoleSizeInPixel { get; set; } = 5;
    }
}
