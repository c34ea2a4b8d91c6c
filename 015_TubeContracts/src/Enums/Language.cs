/*
 * Lists the languages by fixed numbers, 0 to 13. Each member carries a display text, and the
 * enum's type converter shows that text in place of the member name.
 */
using System;
using System.ComponentModel;

namespace TubeContracts.Enums
{
    [TypeConverter(typeof(TubeContracts.Converter.EnumDescriptionTypeConverter))]
    public enum Language
    {
        [Description("German")]
        nqGerman = 0,
        [Description("English")]
        nqEnglish = 1,
        [Description("French")]
        nqFrench = 2,
        [Description("Italian")]
        nqItalian = 3,
        [Description("Spanish")]
        nqSpanish = 4,
        [Description("Chinese")]
        nqChinese = 5,
        [Description("Japanese")]
        nqJapanese = 6,
        [Description("Dutch")]
        nqNetherland = 7,
        [Description("Bulgarian")]
        nqBulgarian = 8,
        [Description("Russian")]
        nqRussian = 9,
        [Description("Polish")]
        nqPolish = 10,
        [Description("Korean")]
        nqKorean = 11,
        [Description("Danish")]
        nqDanish = 12,
        [Description("Finnish")]
        nqFinnish = 13,
        /// <summary>
        /// German is a second name for nqGerman, value 0, so ToString or Enum.GetName on 0 may
        /// return either name.
        /// </summary>
        German = nqGerman
    }
}
