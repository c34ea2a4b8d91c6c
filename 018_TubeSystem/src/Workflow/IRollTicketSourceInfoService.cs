/*
 * Contract for managing the sources roll tickets come from: listing them, adding, editing and
 * removing them with Added and Removed notifications, and validating path, name, kind and
 * local-press settings before adding.
 */
using System;

using JalbeNix.ServiceRegistry;

namespace TubeSystem.Workflow
{
    public interface IRollTicketSourceInfoService : IService
    {
        event Action<RollTicketSourceInfo> Added;

        event Action<RollTicketSourceInfo> Removed;

        bool HasLocalPress { get; }

        RollTicketSourceInfo[] GetAllSourceInfos();

        bool Add(RollTicketSourceInfo info);
        bool CanAdd(RollTicketSourceInfo info);
        
        bool CanAdd(string path, string name, SourceKind kind, bool isLocalPress);
        
        bool Edit(RollTicketSourceInfo oldInfo, RollTicketSourceInfo newInfo);

        void Remove(RollTicketSourceInfo info);

        bool Validate(string path, string name, SourceKind kind, bool isLocalPress);
    }

    public enum SourceKind
    {
        Archive,
        Press,
        Rewinder
    }
}
