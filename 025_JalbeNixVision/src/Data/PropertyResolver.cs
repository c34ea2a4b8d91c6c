/*
 * Decides support through reflection: it looks for a non-public instance property named after the
 * given one plus "Supported", so "FrameRate" reads FrameRateSupported.
 */
using System.Reflection;

namespace JalbeNix.Vision.Data
{
    internal static class PropertyResolver
    {
        public static bool PropertyIsSupported(object instance, string propertyName)
        {
            string propertySupportedName = propertyName + "Supported";
            PropertyInfo propertyInfo = instance.GetType().GetProperty(propertySupportedName, BindingFlags.Instance | BindingFlags.NonPublic);
            // No such flag property means the property counts as supported.
            if (propertyInfo == null)
                return true;
            
            // The flag must be a bool; any other type makes this cast throw.
            return (bool)propertyInfo.GetValue(instance, null);
        }
    }
}
