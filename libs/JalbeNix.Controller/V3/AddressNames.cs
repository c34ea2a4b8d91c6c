namespace JalbeNix.Controller.V3
{
    /// <summary>
    /// The I2C modules of the V3 IO controller that an I2C operation addresses: the 15 channel
    /// module and the temperature module.
    /// </summary>
    public enum AddressNames
    {
        Address15chModule,
        TemperatureModule
    }
}
