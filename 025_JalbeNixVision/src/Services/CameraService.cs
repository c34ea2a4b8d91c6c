/*
 * Merges all driver loaders found by DynamicLoader behind the IDeviceLoader contract. The
 * constructor snapshots the loaders once. A settings directory change goes to each of them, device
 * listing joins their results, and loading asks each in turn.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using JalbeNix.Vision.Contracts;
using JalbeNix.Vision.Data;
using JalbeNix.Vision.Exceptions;
using JalbeNix.Vision.DriverContracts;
using JalbeNix.Vision.Enums;
using JalbeNix.ServiceRegistry;

namespace JalbeNix.Vision.Services {
    public class CameraService : IDeviceLoader, IService {
	/// <summary>
	/// Fixed after construction; loaders that appear later are not picked up.
	/// </summary>
	private IDriverDeviceLoader[] m_deviceLoaders;
	private string m_settingsDirectory;

	public CameraService() {
	    this.Register ();
	    var loader = new DynamicLoader ();
	    m_deviceLoaders = loader.DeviceLoaders.ToArray ();
	}
	
	/// <summary>
	/// Lazy iterator: each loader's version is read when the sequence is enumerated, not when the
	/// property is read.
	/// </summary>
	public IEnumerable<FileVersionInfo> AvailableDrivers {
	    get {
		foreach (var loader in m_deviceLoaders) {
		    yield return loader.InstalledDriverVersion;
		}
	    }
	}

	public string SettingsDirectory {
	    get { return m_settingsDirectory; }
	    set {
		m_settingsDirectory = value;
		foreach (var loader in m_deviceLoaders) {
		    loader.SettingsDirectory = value;
		}
	    }
	}

        public ServiceType ServiceType {
            get { return ServiceType.Camera; }
	}

        /// <summary>
        /// Asks each loader with showAllDevices left false, so a device visible only with that flag
        /// is never matched; the first loader listing an equal device (same serial and family)
        /// opens it.
        /// </summary>
        public IAcquisitionDevice LoadDevice(AttachedDeviceInfo deviceInfo, DeviceUsage deviceUsage, IOverloadHandlerSettings overloadHandlerSettings) {
	    foreach (IDriverDeviceLoader deviceLoader in m_deviceLoaders) {
		IEnumerable<AttachedDeviceInfo> attachedDevices = deviceLoader.GetAttachedDevices();
		foreach (AttachedDeviceInfo attachedDeviceInfo in attachedDevices) {
		    if (attachedDeviceInfo.Equals (deviceInfo)) {
			return deviceLoader.LoadDevice (deviceInfo, deviceUsage, overloadHandlerSettings);
		    }
		}
	    }

	    throw new DeviceLoadFailedException("Failed to open " + deviceInfo.ProductFamily + " camera with serial number " + deviceInfo.SerialNumber);
	}

	public IEnumerable<AttachedDeviceInfo> GetAttachedDevices(bool showAllDevices = false) {
	    List<AttachedDeviceInfo> deviceInfoList = new List<AttachedDeviceInfo>();
	    foreach (IDriverDeviceLoader deviceLoader in m_deviceLoaders) {
		// Results are joined without removing duplicates, so a device reported by two loaders
		// appears twice.
		deviceInfoList.AddRange (deviceLoader.GetAttachedDevices (showAllDevices));
	    }
	    return deviceInfoList;
	}

        public void Initialize() {
	}
    }
}
