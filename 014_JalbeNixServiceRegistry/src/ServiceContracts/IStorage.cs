/*
 * A storage that saves an object under a name with a version number and loads it back as a type,
 * given the highest version the caller supports and constructor arguments.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using JalbeNix.ServiceRegistry.Exceptions;
using NLog;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public interface IStorage
    {
        bool IsValid { get;}
        IStorageEventArgs Info { get; }
        void Save(string name, int ver, object toStore);
        T Load<T>(string name, int maxSupportedVer, params object[] ctorArgs) where T : class;
        object Load(string name, int maxSupportedVer, Type t, params object[] ctorArgs);
    }

    public interface IStorageEventArgs
    {
        string Directory { get;}
    }
}
