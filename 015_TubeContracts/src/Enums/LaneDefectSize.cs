/*
 * Defect size classes that show as localized text through EnumDescriptionTypeConverter; values
 * rise with size, from None at 0 to Large at 3.
 */
using System.ComponentModel;
using TubeContracts.Converter;
using TubeContracts.Localization;
using TubeContracts.Resources;

namespace TubeContracts.Enums
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum LaneDefectSize
    {
        [LocalizedDescription("DEACTIVATED", typeof(Translations))]
        None = 0,

        [LocalizedDescription("LANEDEFECTSIZE_SMALL", typeof(Translations))]
        Small = 1,

        [LocalizedDescription("LANEDEFECTSIZE_MEDIUM", typeof(Translations))]
        Medium = 2,

        [LocalizedDescription("LANEDEFECTSIZE_LARGE", typeof(Translations))]
        Large = 3,

        /// <summary>
        /// Below every size: no defect stored, or no size given.
        /// </summary>
        Irrelevant = -1,
        /// <summary>
        /// Alias of Irrelevant at -1, so the two are one value and cannot be told apart.
        /// </summary>
        Invalid = Irrelevant,
        /// <summary>
        /// Alias of Small, value 1.
        /// </summary>
        EdgeDefect = Small
    }
}
