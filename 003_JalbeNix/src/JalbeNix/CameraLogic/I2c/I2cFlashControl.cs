using Brilato.Core.Illumination;
using JalbeNix.ServiceRegistry;
using JalbeNix.Vision.Contracts;
using System;
using TubeContracts.Enums;
using TubeContracts.Hardware;
using ServiceType = JalbeNix.ServiceRegistry.ServiceType;

namespace JalbeNix.CameraLogic.I2c {
  /// <summary>
  /// Generic service for sending data directly to I2C bus via nqEye.
  /// </summary>
  public class I2cFlashControl {

    private const byte IOExpanderAddressForMasterCamera = 0x40;
    private const byte IOExpanderAddressForTraversingCamera = 0x42;
    private II2C i2c;

    public II2C I2C => i2c;

    public void AssignFromCamera(IAcquisitionDevice camera) {
      i2c = camera.CreateI2cObject(IOExpanderAddressForMasterCamera);
    }

    public void SendTestData(ushort data) {
      byte[] buffer = new byte[2] { (byte)(data >> 8), (byte)data };
      i2c.Write(buffer);
    }

    internal void SendData(params byte[] bytes) {
      i2c.Write(bytes);
    }

    public void ConfigureGpioForI2c() {
      i2c.ConfigureGPIOForI2C();
    }

    /// <summary>
    /// The FPGA counts flash time in units 1.25 times the application's microseconds. For example,
    /// 100 µs is sent as 125.
    /// </summary>
    private const double FpgaFlashTimingFactor = 1.25;

    /// <summary>
    /// Send UV/Back light flash duration for Eagle View camera.
    /// </summary>
    public void SendFlashDurationForEagleViewCamera(IlluminationDevice device, TimeSpan flashDuration) {
      // The second byte is 4 here and 2 for the strobe camera.
      SendFlashDuration(GetDeviceByte(device), 4, GetFlashDurationForFpga(flashDuration));
    }

    /// <summary>
    /// Send UV/Back light flash duration for Strobe camera.
    /// </summary>
    public void SendFlashDurationForStrobeCamera(IlluminationDevice device, TimeSpan flashDuration) {
      SendFlashDuration(GetDeviceByte(device), 2, GetFlashDurationForFpga(flashDuration));
    }

    private static uint GetFlashDurationForFpga(TimeSpan flashDuration) {
      // Flash duration calculated by application must be converted to correspond to that used by FPGA.
      return (uint)(IlluminationTimingsCalculator.Instance.ToMicrons(flashDuration) * FpgaFlashTimingFactor);
    }

    private static byte GetDeviceByte(IlluminationDevice device) {
      // The device number goes in the upper seven bits.
      return (byte)((int)device << 1);
    }

    private void SendFlashDuration(byte byte0, byte byte1, uint flashDuration) {
      // Only bits 2 to 7 of the duration are kept and the rest is dropped.
      byte1 |= (byte)(flashDuration & 0xFC);
      byte1 &= 0xFE;
      SendData(byte0, byte1);
      // The same bytes are sent first with bit 0 clear and then with it set, which forms a latch
      // edge.
      byte1 |= 0x1;
      SendData(byte0, byte1);
      // Does nothing if no IOControl service is registered.
      ioControl?.Refresh(true);
    }

    private IIOControl ioControl => ServiceExtensions.Services[ServiceType.IOControl] as IIOControl;
  }
}
