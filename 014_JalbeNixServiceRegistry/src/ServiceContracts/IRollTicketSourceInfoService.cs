/*
 * Lists roll ticket sources and lets callers check, add, edit and remove them, raising Added and
 * Removed events; HasLocalPress tells whether a local press source exists.
 */
using System;
using JalbeNix.ServiceRegistry.Exceptions;
using TubeContracts.Configuration;
using TubeContracts.Enums;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public interface IRollTicketSourceInfoService : IService
    {
        event Action<IRollTicketSourceInfo> Added;
        event Action<IRollTicketSourceInfo> Removed;
        bool HasLocalPress { get; }

        IRollTicketSourceInfo[] GetAllSourceInfos();

        bool Add(IRollTicketSourceInfo info);
        bool CanAdd(IRollTicketSourceInfo info);
        /// <summary>
        /// Same check as the info overload, with the fields passed as separate values.
        /// </summary>
        bool CanAdd(string path, string name, SourceKind kind, bool isLocalPress);
        bool Edit(IRollTicketSourceInfo oldInfo, IRollTicketSourceInfo newInfo);
        void Remove(IRollTicketSourceInfo info);
        bool Validate(string path, string name, SourceKind kind, bool isLocalPress);
    }
}
