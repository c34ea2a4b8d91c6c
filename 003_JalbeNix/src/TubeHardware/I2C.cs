namespace TubeHardware
{
    /// <summary>
    /// The serial bus (I2C) of the uEye stripe cameras.
    /// </summary>
    public static class I2C
    {
        /// <summary>
        /// Bus address of the IO expander on a stripe camera (the system settings'
        /// I2CRegisterAddress; 0x40 until they are read).
        /// </summary>
        public static int RegisterAddressForI2COnStripeCamera { get; set; } = 0x40;
    }
}
