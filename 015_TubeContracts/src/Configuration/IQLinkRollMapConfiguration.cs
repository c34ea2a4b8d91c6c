namespace TubeContracts.Configuration
{
    /// <summary>
    /// Roll map settings of the QLink workflow editor: the shared roll map settings and the
    /// colours of the defect size classes.
    /// </summary>
    public interface IQLinkRollMapConfiguration : IRollMapBaseSettings, IRollMapColorsConfiguration
    {
    }
}
