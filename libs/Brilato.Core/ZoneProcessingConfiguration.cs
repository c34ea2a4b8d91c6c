namespace Brilato.Core
{
    /// <summary>
    /// Settings of the processing of the inspection zones (GD.SystemSettings).
    /// </summary>
    public class ZoneProcessingConfiguration
    {
        public MagicWandToolSettings MagicWandToolSettings { get; set; } = new MagicWandToolSettings();

        /// <summary>
        /// The automatic matrix detection (the registered AutoMatrixDetectionSettings).
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public AutoMatrixDetectionSettings AutoMatrixDetectionSettings =>
            JalbeNix.ServiceRegistry.ServiceExtensions.Settings?[JalbeNix.ServiceRegistry.ServiceContracts.SettingsType.AutoMatrix] as AutoMatrixDetectionSettings ?? new AutoMatrixDetectionSettings();

        /// <summary>
        /// True: the secondary and matrix zones get inspection zones of their own.
        /// </summary>
        public bool MultipleZoneProcessingEnabled { get; set; }

        /// <summary>
        /// True: the blobs of a defect chosen on the roll map are shown in the colours of their
        /// zones.
        /// </summary>
        public bool ShowBlobsInZoneColorsAfterSelectionOfRollmapDefect { get; set; }

        /// <summary>
        /// The colours of the secondary and the matrix zones (the registered
        /// ZoneProcessingSettings) as WPF colours.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public System.Windows.Media.Color SecondaryZoneColorWpf => ToWpf(ZoneSettings.SecondaryZoneColor);

        [System.Xml.Serialization.XmlIgnore]
        public System.Windows.Media.Color MatrixColorWpf => ToWpf(ZoneSettings.MatrixColor);

        private static System.Windows.Media.Color ToWpf(System.Drawing.Color color) => System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);

        private static ZoneProcessingSettings ZoneSettings =>
            JalbeNix.ServiceRegistry.ServiceExtensions.Settings?[JalbeNix.ServiceRegistry.ServiceContracts.SettingsType.ZoneProcessing] as ZoneProcessingSettings ?? new ZoneProcessingSettings();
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
