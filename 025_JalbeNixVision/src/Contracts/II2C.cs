/*
 * I2C channel that refers back to its device and writes raw bytes.
 */
namespace JalbeNix.Vision.Contracts
{
    public interface II2C
    {
        IAcquisitionDevice Camera { get; }
        void Write(byte[] data);
        void ConfigureGPIOForI2C();
    }
}
