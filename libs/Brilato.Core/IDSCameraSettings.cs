using System;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeStorage.Xml;

namespace Brilato.Core
{
    /// <summary>
    /// The gains of the stripe cameras (IDS uEye), kept with the job: per camera (zero-based) the
    /// master gain in percent (0 to 100) and whether the gain boost is on. A camera never set has
    /// gain 0 and no boost.
    /// </summary>
    [StoreIn(StoreIn.Job)]
    public class IDSCameraSettings : ObservableSettings, ISettings
    {
        [XmlSerializeNonPublic]
        private int[] m_MasterGains = new int[GD.StripeCameraSlots];
        [XmlSerializeNonPublic]
        private bool[] m_GainBoosts = new bool[GD.StripeCameraSlots];

        public SettingsType[] Type => new[] { SettingsType.IDSCamera };

        public Settingsgroup Settingsgroup => Settingsgroup.Common;

        public string Name => "IDSCamera";

        /// <summary>
        /// The master gains by camera, long enough for every camera set so far; the stored array,
        /// so that swapping two cameras (CameraIDsSwappedEvent) swaps their gains.
        /// </summary>
        public int[] GetMasterGains()
        {
            return m_MasterGains;
        }

        /// <summary>
        /// The gain boosts by camera, long enough for every camera set so far; the stored array.
        /// </summary>
        public bool[] GetGainBoosts()
        {
            return m_GainBoosts;
        }

        public void SetMasterGain(int camera, int gain)
        {
            gain = Math.Max(0, Math.Min(100, gain));
            if (Set(ref m_MasterGains, camera, gain))
            {
                NotifyPropertyChange("MasterGains");
            }
        }

        public void SetGainBoost(int camera, bool boost)
        {
            if (Set(ref m_GainBoosts, camera, boost))
            {
                NotifyPropertyChange("GainBoosts");
            }
        }

        /// <summary>
        /// Copies the gains of another IDSCameraSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is IDSCameraSettings source)
            {
                m_MasterGains = (int[])source.GetMasterGains().Clone();
                m_GainBoosts = (bool[])source.GetGainBoosts().Clone();
                NotifyPropertyChange("MasterGains");
                NotifyPropertyChange("GainBoosts");
            }
        }

        /// <summary>
        /// Stores value at camera, growing the array to reach it; false when it held that value.
        /// </summary>
        private static bool Set<T>(ref T[] values, int camera, T value)
        {
            if (camera >= values.Length)
            {
                Array.Resize(ref values, camera + 1);
            }
            if (Equals(values[camera], value))
            {
                return false;
            }
            values[camera] = value;
            return true;
        }
    }
}
