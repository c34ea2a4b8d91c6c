using JalbeNix.ServiceRegistry;
using TubeHardware;

namespace Brilato.Core
{
    /// <summary>
    /// Global data of the program: settings, production state, statistics and shared memory. The
    /// groups are nested classes in the files GD.*.cs.
    /// </summary>
    public static partial class GD
    {
        /// <summary>
        /// Camera slots the arrays of the groups hold, one per stripe camera.
        /// </summary>
        internal const int StripeCameraSlots = 4;

        private static nqSystemSettings s_SystemSettings = new nqSystemSettings();

        /// <summary>
        /// Settings of the machine, the same for every job. Their automatic waste settings are
        /// the ones registered as AutoWaste (the settings window's): set (the configuration's
        /// load), the new ones take the place of the old in the registry.
        /// </summary>
        public static nqSystemSettings SystemSettings
        {
            get { return s_SystemSettings; }
            set
            {
                ServiceExtensions.Settings?.Remove(s_SystemSettings.WasteConfiguration);
                s_SystemSettings = value;
                ServiceExtensions.Settings?.Add(value.WasteConfiguration);
            }
        }

        /// <summary>
        /// The camera thread object; null until the program has created it.
        /// </summary>
        public static IuEyeThreadClass Vision { get; set; }
    }
}
