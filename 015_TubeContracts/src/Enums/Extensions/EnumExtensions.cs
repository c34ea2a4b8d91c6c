/*
 * Extension that reads an enum value's DescriptionAttribute text, or its name when it has none.
 */
using System;
using System.ComponentModel;

namespace TubeContracts.Enums.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// An undefined value has no field, so GetField returns null and the chained call throws;
        /// an empty description is returned unchanged.
        /// </summary>
        public static string GetDescription(this Enum enumValue)
        {
            DescriptionAttribute[] descriptions = (DescriptionAttribute[])enumValue.GetType().GetField(enumValue.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            if ((descriptions != null) && (descriptions.Length > 0))
            {
                return descriptions[0].Description;
            }
            else
            {
                return enumValue.ToString();
            }
        }
    }
}
