using System;

namespace Brilato.Core
{
    /// <summary>
    /// Events about the running production that windows and services follow.
    /// </summary>
    public class tsProductionData
    {
        /// <summary>
        /// Raised with true when the machine stops and false when it runs again (see
        /// GD.Production.MachineStopped).
        /// </summary>
        public static event Action<bool> MachineStoppedStateChanged;

        /// <summary>
        /// Raised when the reference image changes: whether one is present, the repeat it was
        /// taken from and its registration quality.
        /// </summary>
        public static event Action<bool, ulong, double> ReferenceImageChanged;

        internal static void RaiseMachineStoppedStateChanged(bool machineStopped)
        {
            MachineStoppedStateChanged?.Invoke(machineStopped);
        }
    }
}
