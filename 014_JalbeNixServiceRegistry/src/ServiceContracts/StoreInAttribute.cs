/*
 * Scopes a settings class is stored in, marked by a class attribute that defaults to System.
 */
using System;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    /// <summary>
    /// ApplicationAndGroup and STORE_IN_APPLICATION_SETTING equal System.
    /// </summary>
    public enum StoreIn { Roll, Order, Job, System, ApplicationAndGroup = System, STORE_IN_APPLICATION_SETTING = System }


    [AttributeUsage(AttributeTargets.Class)]
    public class StoreInAttribute : Attribute
    {
        public StoreInAttribute(StoreIn storeIn = StoreIn.System)
        {
            StoreIn = storeIn;
        }

        public StoreIn StoreIn { get; set; }
    }
}
