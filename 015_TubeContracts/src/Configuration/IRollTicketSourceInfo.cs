/*
 * Describes a roll ticket source: kind, name, press flags and two UNC paths, of which only UNCPath
 * can be set.
 */
using TubeContracts.Enums;

namespace TubeContracts.Configuration
{
    public interface IRollTicketSourceInfo
    {
        bool IsLocalPress { get; }
        bool IsPress { get; }
        string Name { get; }
        SourceKind SourceKind { get; }
        string UNCIPPath { get; }
        string UNCPath { get; set; }

        string ToString();
    }
}
