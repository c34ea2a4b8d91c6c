/*
 * Condition combine modes that EnumDescriptionTypeConverter shows as the localized AND and OR
 * resource texts.
 */
using System.ComponentModel;
using TubeContracts.Converter;
using TubeContracts.Localization;
using TubeContracts.Resources;

namespace TubeContracts.Enums
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum ConditionCombineMode
    {
        [LocalizedDescription("AND", typeof(Translations))]
        And,

        [LocalizedDescription("OR", typeof(Translations))]
        Or
    }
}
