using System;
using System.Reflection;
using Brilato.Core.Services;
using JalbeNix.ServiceRegistry;
using TS = global::TubeScan;

namespace TubeScan.Tests.Helpers
{
    /// <summary>
    /// Program's private static start helpers (typeof of another 023 class: Program's own static
    /// fields are not needed to find it).
    /// </summary>
    static class ProgramStart
    {
        public static object Call(string method)
        {
            Type program = typeof(TS.RollmapTrackBuilder).Assembly.GetType("TubeScan.Program");
            try
            {
                return program.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        /// <summary>
        /// The start's storage and settings services in an initialized registry, then its settings
        /// registration; false when the registry did not initialize.
        /// </summary>
        public static bool RegisterServicesAndSettings()
        {
            new StorageService();
            new SettingsService();
            bool initialized = ServiceExtensions.Services.Initialize();
            RegisterSettings();
            return initialized;
        }

        /// <summary>
        /// The start's settings registration (Program.RegisterSettings) into the registered
        /// settings service. Its last step registers the rewinder's settings GD holds, whose roll
        /// map colours are WPF types: under Mono they do not load, so that step alone fails there.
        /// </summary>
        public static void RegisterSettings()
        {
            try
            {
                Call("RegisterSettings");
            }
            catch (TypeLoadException) when (Type.GetType("Mono.Runtime") != null)
            {
            }
        }
    }
}
