/*
 * Holds, in one lazily created shared instance, the Bayer conversion choices, each pairing a
 * driver constant with a display name; the shutter-mode list stays empty.
 * CameraSettings.BayerDefinition reads from this list and writes the chosen entry's constant back
 * to the driver.
 */
namespace JalbeNix.MV.BlueFox
{
    using JalbeNix.Vision.Contracts;
    using JalbeNix.Vision.Data;

    public class Definitions : IDeviceDefinitions
    {
        private static Definitions instance = null;
        public static Definitions Instance => instance ?? (instance = new Definitions());

        public HardwareDefinitions BayerDefinitions { get; set; } = new HardwareDefinitions();

        public HardwareDefinitions ShutterModeDefinitions { get; set; } = new HardwareDefinitions();

        private Definitions()
        {
            this.AddBayerDefinitions();
        }

        private void AddBayerDefinitions()
        {
            this.BayerDefinitions.AddElement(new HardwareDefinitionEntry { HardwareConstant = 0, DisplayName = "Simple (fastest)" });
            this.BayerDefinitions.AddElement(new HardwareDefinitionEntry { HardwareConstant = 1, DisplayName = "Sharp Edges (fast)" });
            this.BayerDefinitions.AddElement(new HardwareDefinitionEntry { HardwareConstant = 5, DisplayName = "Sharp Edges+ (slow)" });
            this.BayerDefinitions.AddElement(new HardwareDefinitionEntry { HardwareConstant = 6, DisplayName = "Directed (very slow)" });
        }
    }
}
