/*
 * Reads an assembly-level build timestamp, given as a string in the pattern yyyyMMddHHmmss, and
 * exposes it as a DateTime for the running assembly or any other assembly.
 */
using System;
using System.Globalization;

[AttributeUsage(AttributeTargets.Assembly)]
internal class BuildDateAttribute : Attribute
{
    public BuildDateAttribute(string value)
    {
        // ParseExact throws FormatException unless the string matches the 14-digit pattern
        // exactly.
        this.DateTime = DateTime.ParseExact(value, "yyyyMMddHHmmss",
            CultureInfo.InvariantCulture, DateTimeStyles.None);
    }

    public DateTime DateTime { get; }
    public static System.DateTime GetExecutingBuildDate()
    {
        return GetBuildDate(System.Reflection.Assembly.GetExecutingAssembly());
    }
    public static DateTime GetBuildDate(System.Reflection.Assembly assembly)
    {
        var attribute = System.Reflection.CustomAttributeExtensions.GetCustomAttribute<BuildDateAttribute>(assembly);
        // An assembly without the attribute yields default(DateTime) instead of throwing.
        if (attribute == null) return default(System.DateTime);
        var value = attribute.DateTime;
        return value;
    }
}
