/*
 * Contract for one opened acquisition device: identity and driver data, settings and definitions,
 * image buffer setup, waiting for and unlocking stripes, I/O and statistics. Because it is
 * IDisposable, whoever holds it owns its release.
 */
using System;
using JalbeNix.Vision.Enums;

namespace JalbeNix.Vision.Contracts {
    public interface IAcquisitionDevice : IDisposable {
        void InitializeImageMemory(int numberOfBuffers, int imageBufferHeight);
        string SerialNumber { get; }
        string Model { get; }
        int DeviceID { get; }
        Version CurrentDriverVersion { get; }
        DeviceType DeviceType { get; }
        void UnlockAllBuffers();
        void SetTimeout(TimeSpan duration);
        /// <summary>
        /// The outcome comes back as an AcquisitionResult, while the stripe arrives through the out
        /// parameter.
        /// </summary>
        AcquisitionResult WaitForImage(TimeSpan duration, out ICameraStripe stripe);
        void StartDevice();
        void StopDevice();
        void ExitCamera();
        II2C CreateI2cObject(byte i2cDeviceAddress);
        ICameraIO CameraIO { get; }
        IAcquisitionStatistics Statistics { get; }
        ICameraStripe GetStripeById(int id);
        ICameraSettings Settings { get; }

        /// <summary>
        /// True for a camera without colours (one without Bayer definitions).
        /// </summary>
        bool IsGrayScale { get; }
        IDeviceDefinitions DeviceDefinitions { get; }
        /// <summary>
        /// NotifyDeviceStatusChanged takes the same DeviceStatus, so implementations can raise this
        /// event through it.
        /// </summary>
        event Action<DeviceStatus> DeviceStatusChanged;
        void NotifyDeviceStatusChanged (DeviceStatus status);
        void RefreshOverloadHandler();
        bool DeviceStarted { get; }
    }
}
