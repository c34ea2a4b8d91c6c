/*
 * Script choice for report text. Default, value 0, comes first.
 */
namespace TubeContracts.Localization
{
    public enum PdfTextLanguage
    {
        Default,
        Japanese,
        ChineseTraditional,
        ChineseSimplified
    }
}
