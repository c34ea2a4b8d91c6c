/*
 * Two states whose display texts are looked up by key in the Translations resources, so the enum's
 * type converter shows them localized.
 */
using System.ComponentModel;

using TubeContracts.Converter;
using TubeContracts.Localization;

namespace TubeContracts.Enums
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum OnOff
    {
        [LocalizedDescription("ACTIVATED", typeof(Resources.Translations))]
        On,
        [LocalizedDescription("DEACTIVATED", typeof(Resources.Translations))]
        Off
    }
}
