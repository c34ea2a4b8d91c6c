using System;
using System.IO;
using System.Xml;
using JalbeNix.ServiceRegistry.ServiceContracts;
using NLog;
using TubeStorage.Xml;
using TubeSystem;

namespace Brilato.Core.Services
{
    /// <summary>
    /// One folder of a storage scope (system, job, order or roll). Each object is an XML file of
    /// its own (TubeStorage's CustomXmlSerializer) that records the object's version. Save(name)
    /// writes "name_Type.xml", so one name may hold objects of several types.
    /// </summary>
    public class Storage : IStorage
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        internal const string FileExtension = ".xml";

        public Storage(IStorageEventArgs info)
        {
            Info = info;
        }

        /// <summary>
        /// False while the scope has no folder; then Save writes nothing and Load finds nothing.
        /// </summary>
        public bool IsValid => !string.IsNullOrEmpty(Info?.Directory);

        public IStorageEventArgs Info { get; }

        public void Save(string name, int ver, object toStore)
        {
            if (toStore == null)
            {
                log.Warn("Nothing to save as {0} in {1}", name, Info?.Directory);
                return;
            }

            SaveFile(GetFileName(name, toStore.GetType()), ver, toStore);
        }

        /// <summary>
        /// Null when nothing of type T is stored under name, or when what is stored has a newer
        /// version than maxSupportedVer or can't be read.
        /// </summary>
        public T Load<T>(string name, int maxSupportedVer, params object[] ctorArgs) where T : class
        {
            return (T)Load(name, maxSupportedVer, typeof(T), ctorArgs);
        }

        public object Load(string name, int maxSupportedVer, Type t, params object[] ctorArgs)
        {
            return LoadFile(GetFileName(name, t), maxSupportedVer, t, ctorArgs);
        }

        /// <summary>
        /// Example: name "ReferenceValidation" and type ValidationSystemSettings give
        /// "ReferenceValidation_ValidationSystemSettings.xml".
        /// </summary>
        internal static string GetFileName(string name, Type type)
        {
            return name + "_" + type.Name + FileExtension;
        }

        /// <summary>
        /// Writes toStore as the file fileName of this folder, creating the folder if needed. The
        /// file is replaced as a whole, so a reader sees either the old or the new one. A file
        /// that can't be written is logged and left as it was.
        /// </summary>
        internal void SaveFile(string fileName, int ver, object toStore)
        {
            if (!IsValid)
            {
                log.Warn("No folder to save {0} in", fileName);
                return;
            }

            string path = Path.Combine(Info.Directory, fileName);
            try
            {
                Directory.CreateDirectory(Info.Directory);
                CustomXmlSerializer.SerializeToFile(toStore, path, ver, toStore.GetType().Name, nqTubeScanVersion.TubeScanAssemblyVersion, FileOptions.WriteThrough);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                log.Error(ex, "Couldn't save {0}", path);
            }
        }

        /// <summary>
        /// Reads the file fileName of this folder as a t, created with ctorArgs; null when the file
        /// is missing, holds a version above maxSupportedVer, can't be read or holds another type.
        /// </summary>
        internal object LoadFile(string fileName, int maxSupportedVer, Type t, object[] ctorArgs)
        {
            if (!IsValid)
            {
                return null;
            }

            string path = Path.Combine(Info.Directory, fileName);
            if (!File.Exists(path))
            {
                log.Debug("{0} not found", path);
                return null;
            }

            object loaded;
            try
            {
                loaded = CustomXmlDeserializer.DeserializeTypeFile<object>(path, maxSupportedVer, ctorArgs);
            }
            catch (NotSupportedException ex)
            {
                // Written by a newer software; its settings are left alone and the defaults used.
                log.Warn(ex.Message);
                return null;
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidDataException || ex is XmlException || ex is UnauthorizedAccessException ||
                                       ex is MissingMethodException || ex is InvalidCastException)
            {
                log.Error(ex, "Couldn't load {0}", path);
                return null;
            }

            if (loaded != null && !t.IsInstanceOfType(loaded))
            {
                log.Warn("{0} holds a {1}, not a {2}", path, loaded.GetType(), t);
                return null;
            }

            return loaded;
        }
    }
}
