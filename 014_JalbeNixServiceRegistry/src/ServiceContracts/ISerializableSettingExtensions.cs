/*
 * Registers and unregisters a setting with the registry's settings service, and finds the storage
 * service.
 */
using System.Collections.Generic;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public static class ISerializableSettingExtensions
    {
        /// <summary>
        /// The settings service must be registered and initialized; otherwise the registry yields
        /// null and Add cannot be called on it.
        /// </summary>
        public static void Register(this ISettings me)
        {
            ((ISettingsService)ServiceExtensions.Services[ServiceType.Settings]).Add(me);
        }

        public static void UnRegister(this ISettings me)
        {
            ((ISettingsService)ServiceExtensions.Services[ServiceType.Settings]).Remove(me);
        }

        public static void DisposeEx(this ISettings me)
        {
            me.UnRegister();
        }

        public static IStorageService GetStorageService(this ISettings me)
        {
            // Null when no initialized service implementing IStorageService sits under the Storage
            // key.
            return ServiceExtensions.Services[ServiceType.Storage] as IStorageService;
        }
    }
}
