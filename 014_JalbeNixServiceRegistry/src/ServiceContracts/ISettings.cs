/*
 * A named settings object with its types and group, which Assign fills from another object.
 */
using System;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public interface ISettings
    {
        SettingsType [] Type { get; }
        Settingsgroup Settingsgroup { get; }
        string Name { get; }
        void Assign(object other);
    }
}
