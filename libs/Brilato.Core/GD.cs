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

        /// <summary>
        /// Settings of the machine, the same for every job.
        /// </summary>
        public static nqSystemSettings SystemSettings { get; set; } = new nqSystemSettings();

        /// <summary>
        /// The camera thread object; null until the program has created it.
        /// </summary>
        public static IuEyeThreadClass Vision { get; set; }
    }
}
