using System;
using System.Collections.Generic;
using System.Linq;
using Brilato.Core.SystemSettings;
using JalbeNix.ServiceRegistry.ServiceContracts;

namespace Brilato.Core
{
    /// <summary>
    /// A print cylinder: its name, the length (circumference) the operator entered in
    /// millimetres and the offset added to it; the repeat it prints is RealLength_mm long.
    /// </summary>
    public class nqCylinderSetting
    {
        public string Name { get; set; } = string.Empty;

        public double UserEnteredLength_mm { get; set; }

        public double LengthOffset_mm { get; set; }

        public double RealLength_mm => UserEnteredLength_mm + LengthOffset_mm;

        /// <summary>
        /// The name, as the cylinder lists show it.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// The print cylinders of the machine, kept with the system, found by name (case ignored).
    /// A cylinder added with the name of one already there takes its place.
    /// </summary>
    [StoreIn(StoreIn.System)]
    public class CylindersSettings : ObservableSettings, ISettings
    {
        private List<nqCylinderSetting> m_Cylinders = new List<nqCylinderSetting>();

        public SettingsType[] Type => new[] { SettingsType.Cylinders };

        public Settingsgroup Settingsgroup => Settingsgroup.Common;

        public string Name => "Cylinders";

        public List<nqCylinderSetting> Cylinders
        {
            get { return m_Cylinders; }
            set { SetValue(ref m_Cylinders, value ?? new List<nqCylinderSetting>()); }
        }

        public void Add(nqCylinderSetting cylinder)
        {
            if (cylinder == null)
            {
                throw new ArgumentNullException(nameof(cylinder));
            }
            m_Cylinders.RemoveAll(c => SameName(c, cylinder.Name));
            m_Cylinders.Add(cylinder);
            NotifyPropertyChange(nameof(Cylinders));
        }

        /// <summary>
        /// The cylinder of that name, or null.
        /// </summary>
        public nqCylinderSetting ElementFromName(string name)
        {
            return m_Cylinders.FirstOrDefault(c => SameName(c, name));
        }

        public void RemoveByName(string name)
        {
            if (m_Cylinders.RemoveAll(c => SameName(c, name)) > 0)
            {
                NotifyPropertyChange(nameof(Cylinders));
            }
        }

        public nqCylinderSetting[] ToArray()
        {
            return m_Cylinders.ToArray();
        }

        /// <summary>
        /// The cylinders ordered by name.
        /// </summary>
        public nqCylinderSetting[] ToSortedArray()
        {
            return m_Cylinders.OrderBy(c => c.Name, StringComparer.CurrentCultureIgnoreCase).ToArray();
        }

        /// <summary>
        /// Copies the cylinders of another CylindersSettings; anything else is ignored.
        /// </summary>
        public void Assign(object other)
        {
            if (other is CylindersSettings source)
            {
                Cylinders = source.Cylinders.Select(c => new nqCylinderSetting { Name = c.Name, UserEnteredLength_mm = c.UserEnteredLength_mm, LengthOffset_mm = c.LengthOffset_mm }).ToList();
            }
        }

        private static bool SameName(nqCylinderSetting cylinder, string name)
        {
            return string.Equals(cylinder.Name, name, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
