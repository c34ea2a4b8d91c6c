/*
 * Black-level settings: an auto-mode switch and a numeric offset.
 */
namespace JalbeNix.Vision.Contracts
{
    public interface IBlackLevelSettings
    {
        bool AutoModeEnabled { get; set; }
        double Offset { get; set; }
    }
}
