/*
 * Enum type converter that turns a value into the text of its DescriptionAttribute and falls back
 * to the value's name.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace TubeContracts.Converter
{
    public class EnumDescriptionTypeConverter : EnumConverter
    {
        public EnumDescriptionTypeConverter(Type type)
            : base(type)
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (value != null)
                {
                    // The enum field is looked up by name, so an undefined number such as 5 has no
                    // field, gives null and ends at the empty string below.
                    var fi = value.GetType().GetField(value.ToString());
                    if (fi != null)
                    {
                        var attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
                        // LocalizedDescriptionAttribute derives from DescriptionAttribute and is
                        // found here too; an empty description falls back to the name.
                        return ((attributes.Length > 0) && (!string.IsNullOrEmpty(attributes[0].Description))) ? attributes[0].Description : value.ToString();
                    }
                }

                return string.Empty;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
