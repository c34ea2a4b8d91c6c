namespace Brilato.Core
{
    /// <summary>
    /// How defects are enhanced for viewing (GD.Production.VisualDefectEnhancement).
    /// </summary>
    public class nqVisualDefectEnhancement
    {
    }
}
