using System;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JalbeNix.ServiceRegistry.Exceptions;
using NLog;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    /// <summary>
    /// Events per scope let each settings object save or load with its job, order, roll or system.
    /// </summary>
    public interface IStorageService : IInitializableService
    {
        event Action<IStorage> JobLoad;
        event Action<IStorage> JobSave;
        event Action<IStorage> OrderLoad;
        event Action<IStorage> OrderSave;
        event Action<IStorage> RollLoad;
        event Action<IStorage> RollSave;
        IStorage RollStorage { get; }
        event Action<IStorage> SystemLoad;
        event Action<IStorage> SystemSave;
        IStorage SystemStorage { get; }
    }
}
