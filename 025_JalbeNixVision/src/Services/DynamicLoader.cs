/*
 * Discovers camera driver plug-ins at runtime. The constructor scans a directory for matching
 * assemblies and finds non-generic classes implementing IDriverDeviceLoader. It reads each one's
 * public static Instance property and keeps the installed ones in the list DeviceLoaders exposes.
 * An AssemblyResolve handler lets those assemblies find their dependencies in the same directory.
 */
using NLog;
using JalbeNix.Vision.DriverContracts;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace JalbeNix.Vision.Services {
    internal class DynamicLoader {
        private string directory;

        /// <summary>
        /// Defaults to the folder holding the entry assembly.
        /// </summary>
        public DynamicLoader() : this(StandardCameraDir) { }



        /// <summary>
        /// Returns the live list, not a copy; CameraService copies it with ToArray.
        /// </summary>
        public IEnumerable<IDriverDeviceLoader> DeviceLoaders
        {
            get
            {
                return singletonGetters;
            }
        }

        private const string CAMERA_LOADER_NAME = "Instance";
        /// <summary>
        /// The field initializer runs before the constructor body, so the list exists and stays
        /// empty even when the directory is missing.
        /// </summary>
        private List<IDriverDeviceLoader> singletonGetters = new List<IDriverDeviceLoader>();

        public DynamicLoader(string directory, string pattern = "*.Camera.dll")
        {
            // An early return also leaves directory null and registers no resolve handler.
            if (!Directory.Exists(directory))
            {
                log.Info("Camera directory doesn't exist: {0}", directory);
                return;
            }
            this.directory = directory;
            // Registered before any load, so dependencies needed during GetTypes and property
            // reads resolve from this directory.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(this.OnAssemblyResolve);
            foreach (string str in Directory.EnumerateFiles(directory, pattern))
            {
                try
                {
                    log.Info("Loading assembly {0}", (object)str);
                    foreach (Type type in ((IEnumerable<Type>)Assembly.LoadFile(str).GetTypes()).Where<Type>((Func<Type, bool>)(a => a.IsClass && !a.IsGenericType && typeof(IDriverDeviceLoader).IsAssignableFrom(a))))
                    {
                        foreach (PropertyInfo propertyInfo in ((IEnumerable<PropertyInfo>)type.GetProperties(BindingFlags.Static | BindingFlags.Public)).Where<PropertyInfo>((Func<PropertyInfo, bool>)(a => a.Name.Equals(CAMERA_LOADER_NAME))))
                        {
                            if (propertyInfo.Name == CAMERA_LOADER_NAME)
                            {
                                // A null value, a value of another type, or a loader reporting
                                // IsInstalled false is skipped.
                                IDriverDeviceLoader driverDeviceLoader = propertyInfo.GetValue((object)null) as IDriverDeviceLoader;
                                if (driverDeviceLoader != null && driverDeviceLoader.IsInstalled)
                                {
                                    singletonGetters.Add(driverDeviceLoader);
                                    log.Info("Succesfully loaded camera driver {0} for {1} FileVersion {2}, ProductVersion {3}, Company {4}, Product {5}", new object[]
                                    {
        str,
        driverDeviceLoader.InstalledDriverVersion.FileName,
        driverDeviceLoader.InstalledDriverVersion.FileVersion,
        driverDeviceLoader.InstalledDriverVersion.ProductVersion,
        driverDeviceLoader.InstalledDriverVersion.CompanyName,
        driverDeviceLoader.InstalledDriverVersion.ProductName
                                    });
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure in one file is logged and the scan moves on; loaders already added
                    // from that file stay in the list.
                    log.Warn(ex, "Error loading camera driver {0}", (object)str);
                }
            }
        }

        private Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            try
            {
                string fileName = args.Name.Split(',')[0] + ".dll";
                string path = Path.Combine(directory, fileName);
                if (!File.Exists(path))
                    return (Assembly)null;
                return Assembly.LoadFile(path);
            }
            catch
            {
                // Returning null on any error lets the runtime continue with its normal resolution
                // failure.
                return (Assembly)null;
            }
        }

        private static string StandardCameraDir
        {
            get
            {
                // CodeBase is a file URI; its path is unescaped so that %20 becomes a space before
                // the directory is taken.
                UriBuilder path = new UriBuilder(Assembly.GetEntryAssembly().CodeBase);
                return Path.GetDirectoryName(Uri.UnescapeDataString((string)path.Path));
            }
        }

        private static readonly Logger log = LogManager.GetCurrentClassLogger();
    }

}
