/*
 * Recipe contract of five settable int limits plus SetRecipeDefaultValues, which takes a string
 * recipe key.
 */
namespace TubeContracts.Configuration
{
    public interface IHRDefectInspectionRecipe
    {
        int MinWidth { get; set; }
        int MinHeight { get; set; }
        int SplashLength { get; set; }
        int SplashLengthX { get; set; }
        int MinDensityInPercent { get; set; }
        void SetRecipeDefaultValues(string recipeKey);
    }
}
