/*
 * Gives order statuses a fixed set of class-based enum values, each carrying a numeric value, an
 * upper-case name, a display name and an internal value. The private constructor registers each
 * instance in three static lookups (lower-cased name, numeric value, lower-cased display name) and
 * appends its display name to a list. As a result, the four public statics are the complete set
 * once the type initializes. Casts from string or int resolve through these lookups, and the
 * TypeConverter sends string conversion through the same casts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace TubeSystem.Objects.Orders
{
    /// <summary>
    /// Converter class for order status
    /// </summary>
    public class nqOrderStatusConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return (sourceType == typeof(string));
        }

        /// <summary>
        /// Delegates to the explicit string cast, so blank text yields None and unknown text throws
        /// InvalidCastException; a non-string value already fails the cast to string.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            return (nqOrderStatus)((string)value);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return (destinationType == typeof(string));
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // A null value converts to null instead of going through the string cast.
            if (value != null)
                return (string)(nqOrderStatus)value;
            else
                return null;
        }
    }

    /// <summary>
    /// Class implements Custom enum Behavior for nqOrderStatus
    /// </summary>
    [TypeConverter(typeof(nqOrderStatusConverter))]
    public sealed class nqOrderStatus
    {
        #region PRIVATE MEMBERS

        /// <summary>
        /// These collections must stay declared above the public instances: static initializers run
        /// in textual order, and the constructor writes into them while None, Sealed, Skipped and
        /// Deleted are being built.
        /// </summary>
        private static List<String> GUINamesList = new List<string>();

        /// <summary>
        /// Filled lazily by GUINames from GUINamesList; stays null until the first call.
        /// </summary>
        private static String[] GUINamesStrings = null;
        private static Dictionary<string, nqOrderStatus> instanceName = new Dictionary<string, nqOrderStatus>();
        private static Dictionary<string, nqOrderStatus> instanceGUI = new Dictionary<string, nqOrderStatus>();
        private static Dictionary<int, nqOrderStatus> instanceValue = new Dictionary<int, nqOrderStatus>();

        private readonly String name;
        private readonly int value;
        private readonly String defaultGUIName;
        private readonly UInt32 internalValue;

        private nqOrderStatus(int value, String name, String GUI, UInt32 InternalValue)
        {
            this.name = name;            
            this.value = value;
            this.defaultGUIName = GUI;
            this.internalValue = InternalValue;

            // Keys are lower-cased so lookups ignore case; a repeated name, value or display name
            // would overwrite the earlier instance in that lookup.
            instanceName[name.ToLowerInvariant()] = this;
            instanceValue[value] = this;
            instanceGUI[GUI.ToLowerInvariant()] = this;

            GUINamesList.Add(GUI);
        }


        #endregion

        #region PUBLIC MEMBERS

        public static readonly nqOrderStatus None = new nqOrderStatus(0, "NONE", "None", 0);
        public static readonly nqOrderStatus Sealed = new nqOrderStatus(1, "SEALED", "Sealed", 1);
        public static readonly nqOrderStatus Skipped = new nqOrderStatus(2, "SKIPPED", "Skipped", 2);
        public static readonly nqOrderStatus Deleted = new nqOrderStatus(3, "DELETED", "Deleted", 3);

        public static readonly nqOrderStatus Default = nqOrderStatus.None;

        #endregion

        #region PUBLIC FUNCTIONS

        public override string ToString()
        {
            return this.name;
        }

        public string ToGuiString()
        {
            return this.defaultGUIName;
        }

        public static string[] GUINames()
        {
            // Built once, after which the same array is returned on every call, so all callers
            // share one array.
            if (GUINamesStrings == null)
            {
                GUINamesStrings = GUINamesList.ToArray();
            }

            return GUINamesStrings;
        }

        public static explicit operator String(nqOrderStatus nqOrderStatus)
        {
            return nqOrderStatus.name;
        }

        public static explicit operator nqOrderStatus(String str)
        {
            // Empty, null or whitespace-only text maps to Default, which is None.
            if (string.IsNullOrWhiteSpace(str)) return nqOrderStatus.Default;

            nqOrderStatus ret;
           
            // Upper-case names are tried before display names; for example "sealed" and "Sealed"
            // both lower-case to "sealed" and hit the name lookup, returning Sealed.
            if (instanceName.TryGetValue(str.ToLowerInvariant(), out ret))
            {
                return ret;
            }
            else if (instanceGUI.TryGetValue(str.ToLowerInvariant(), out ret))
            {
                return ret;
            }
            else
            {
                throw new System.InvalidCastException();
            }

        }

        /// <summary>
        /// Only the values of the statuses above (0 to 3) resolve; any other value throws.
        /// </summary>
        public static explicit operator nqOrderStatus(int val)
        {
            nqOrderStatus ret;
            if (instanceValue.TryGetValue(val, out ret))
            {
                return ret;
            }
            else
            {
                throw new System.InvalidCastException();
            }
        }


        #endregion

        #region PUBLIC PROPERTIES

        /// <summary>
        /// Defines the min internal value
        /// </summary>
        [XmlIgnore]
        public UInt32 InternalValue
        {
            get { return this.internalValue; }
        }

        #endregion
    }
}
