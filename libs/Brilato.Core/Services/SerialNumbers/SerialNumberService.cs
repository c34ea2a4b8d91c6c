using System;
using System.Collections.Generic;
using System.Linq;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.Vision.Contracts;
using JalbeNix.Vision.Data;
using NLog;

namespace Brilato.Core.Services.SerialNumbers
{
    /// <summary>
    /// The serial numbers of the cameras of this system: those configured in the hardware
    /// settings (the stripe cameras by camera number, then the traversing camera) followed by
    /// the other cameras the camera drivers found attached when the service was initialized. The
    /// stripe cameras are the configured ones; the model is the product family a driver reports.
    /// </summary>
    public class SerialNumberService : ISerialNumberService
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        private ISettingsService m_SettingsService;
        private AttachedDeviceInfo[] m_AttachedDevices;

        public SerialNumberService()
        {
            this.Register();
        }

        public ServiceType ServiceType => ServiceType.SerialNumber;

        public bool Initialized => m_AttachedDevices != null;

        /// <summary>
        /// Needs the camera service (the drivers) and the settings service. The hardware settings
        /// are read on each question, since they are registered after the services start.
        /// </summary>
        public void Initialize()
        {
            if (Initialized)
            {
                return;
            }

            var cameraService = this.GetRegistry()[ServiceType.Camera] as IDeviceLoader;
            var settingsService = this.GetRegistry()[ServiceType.Settings] as ISettingsService;
            if (cameraService == null || settingsService == null)
            {
                return;
            }

            AttachedDeviceInfo[] attached;
            try
            {
                attached = cameraService.GetAttachedDevices().Where(d => !string.IsNullOrEmpty(d.SerialNumber)).ToArray();
            }
            catch (Exception ex)
            {
                // A driver that fails to list its cameras leaves only the configured ones.
                log.Error(ex, "Couldn't list the attached cameras.");
                attached = new AttachedDeviceInfo[0];
            }

            log.Info("Attached cameras: {0}", string.Join(", ", attached.Select(d => d.ProductFamily + " " + d.SerialNumber)));
            m_SettingsService = settingsService;
            m_AttachedDevices = attached;
        }

        /// <summary>
        /// The master camera's serial number (stripe camera 1), else that of the first camera;
        /// empty without cameras.
        /// </summary>
        public string SystemID => CameraSerialNumbers.FirstOrDefault() ?? string.Empty;

        public string[] CameraSerialNumbers
        {
            get
            {
                CheckInitialized();
                var serialNumbers = new List<string>(ConfiguredStripeCameras);
                HardwareSettings hardware = Hardware;
                if (hardware != null && !string.IsNullOrEmpty(hardware.CameraSerialNumberOfTraversingCamera))
                {
                    serialNumbers.Add(hardware.CameraSerialNumberOfTraversingCamera);
                }
                serialNumbers.AddRange(m_AttachedDevices.Select(d => d.SerialNumber));
                return serialNumbers.Distinct().ToArray();
            }
        }

        /// <summary>
        /// Null for a camera no driver found attached.
        /// </summary>
        public string GetCameraModel(string serialNumber)
        {
            CheckInitialized();
            return m_AttachedDevices.FirstOrDefault(d => d.SerialNumber == serialNumber)?.ProductFamily;
        }

        public bool IsStripeCamera(string serialNumber)
        {
            CheckInitialized();
            return !string.IsNullOrEmpty(serialNumber) && ConfiguredStripeCameras.Contains(serialNumber);
        }

        private HardwareSettings Hardware => m_SettingsService[SettingsType.Hardware] as HardwareSettings;

        private IEnumerable<string> ConfiguredStripeCameras
        {
            get { return (Hardware?.CameraSerialNumbers ?? new string[0]).Where(s => !string.IsNullOrEmpty(s)); }
        }

        private void CheckInitialized()
        {
            if (!Initialized)
            {
                throw new InvalidOperationException("SerialNumberService not initialized");
            }
        }
    }
}
