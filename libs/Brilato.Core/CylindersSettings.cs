using System;
using System.Collections.Generic;
using System.Linq;
using JalbeNix.ServiceRegistry.ServiceContracts;

namespace Brilato.Core
{
    /// <summary>
    /// A print cylinder the traversing camera follows: its name, the length the operator entered
    /// and a correction of that length, all in millimetres. The cylinder lists show it by name.
    /// </summary>
    public class nqCylinderSetting
    {
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Length of the cylinder as entered (in teeth, inches or mm, kept in mm).
        /// </summary>
        public double UserEnteredLength_mm { get; set; }

        /// <summary>
        /// Correction added to the entered length; may be negative.
        /// </summary>
        public double LengthOffset_mm { get; set; }

        /// <summary>
        /// The length the camera works with: entered length plus offset.
        /// </summary>
        public double RealLength_mm => UserEnteredLength_mm + LengthOffset_mm;

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// The print cylinders of the machine (SettingsType.Cylinders), kept with the system. Names
    /// are unique regardless of letter case.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class CylindersSettings : ISettings
    {
        private readonly object m_Lock = new object();
        private List<nqCylinderSetting> m_Cylinders = new List<nqCylinderSetting>();

        public SettingsType[] Type => new[] { SettingsType.Cylinders };

        public Settingsgroup Settingsgroup => Settingsgroup.Common;

        public string Name => "Cylinders";

        /// <summary>
        /// The cylinders in the order they were added (the stored list).
        /// </summary>
        public List<nqCylinderSetting> Cylinders
        {
            get { lock (m_Lock) { return m_Cylinders; } }
            set { lock (m_Lock) { m_Cylinders = value ?? new List<nqCylinderSetting>(); } }
        }

        public nqCylinderSetting[] ToArray()
        {
            lock (m_Lock)
            {
                return m_Cylinders.ToArray();
            }
        }

        /// <summary>
        /// The cylinders ordered by name (current culture, ignoring case).
        /// </summary>
        public nqCylinderSetting[] ToSortedArray()
        {
            lock (m_Lock)
            {
                return m_Cylinders.OrderBy(c => c.Name, StringComparer.CurrentCultureIgnoreCase).ToArray();
            }
        }

        /// <summary>
        /// The cylinder of that name (exact), or null.
        /// </summary>
        public nqCylinderSetting ElementFromName(string name)
        {
            lock (m_Lock)
            {
                return m_Cylinders.FirstOrDefault(c => c.Name == name);
            }
        }

        public void Add(nqCylinderSetting cylinder)
        {
            lock (m_Lock)
            {
                m_Cylinders.Add(cylinder);
            }
        }

        /// <summary>
        /// Removes the cylinders of that name (exact); false when there was none.
        /// </summary>
        public bool RemoveByName(string name)
        {
            lock (m_Lock)
            {
                return m_Cylinders.RemoveAll(c => c.Name == name) > 0;
            }
        }

        /// <summary>
        /// Copies the cylinders of another CylindersSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is CylindersSettings source)
            {
                Cylinders = source.ToArray().Select(c => new nqCylinderSetting { Name = c.Name, UserEnteredLength_mm = c.UserEnteredLength_mm, LengthOffset_mm = c.LengthOffset_mm }).ToList();
            }
        }
    }
}
