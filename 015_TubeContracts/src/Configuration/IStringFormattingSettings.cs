/*
 * Single read-only switch for metric string formatting.
 */
namespace TubeContracts.Configuration
{
    public interface IStringFormattingSettings
    {
        bool Metric { get; }
    }
}
