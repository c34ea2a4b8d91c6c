using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using NLog;
using TubeStorage.Xml;

namespace TubeStorage.Persistence
{
    /// <summary>
    /// Items kept as one XML file each, <c>&lt;FileNameWithoutExt&gt;.item</c>, in a folder.
    /// Items are written with <see cref="CustomXmlSerializer"/> and read with
    /// <see cref="CustomXmlDeserializer"/>, created with the folder as constructor argument where
    /// <typeparamref name="T"/> has a constructor taking a string. The folder's items are read on
    /// first access and then kept in step with this queue's own changes;
    /// <see cref="WatchingDirectoryQueue{T}"/> also follows changes made by others. Enumerating
    /// gives the items held at that moment.
    /// </summary>
    public class DirectoryQueue<T> : IEnumerable<T> where T : class, IDirectoryItem
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Ending of the item files.
        /// </summary>
        internal const string ItemExtension = ".item";

        private static readonly bool HasDirectoryConstructor =
            typeof(T).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(string) }, null) != null;

        private static readonly StringComparer PathComparer = Path.DirectorySeparatorChar == '\\' ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal;

        private readonly int m_version;
        private readonly string m_name;
        private readonly Version m_softwareVersion;
        private readonly FileOptions m_options;
        private readonly object m_lock = new object();
        private readonly Dictionary<string, Entry> m_items = new Dictionary<string, Entry>();
        private readonly Dictionary<string, string> m_keysByFile = new Dictionary<string, string>(PathComparer);
        private bool m_loaded;

        /// <summary>
        /// Queue in the folder <paramref name="path"/>, created on the first
        /// <see cref="Enqueue"/> if missing.
        /// </summary>
        /// <param name="path">Queue folder.</param>
        /// <param name="version">Object version the items are written with; newer files are not
        /// read.</param>
        /// <param name="name">Root element name of the item files.</param>
        /// <param name="softwareVersion">Software version recorded in the item files.</param>
        /// <param name="options">Options for writing the item files.</param>
        public DirectoryQueue(string path, int version, string name, Version softwareVersion, FileOptions options)
            : this(path, version, name, softwareVersion, false, options)
        {
        }

        private protected DirectoryQueue(string path, int version, string name, Version softwareVersion, bool includeSubDirectories, FileOptions options)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("The queue folder must not be empty.", nameof(path));
            }
            QueuePath = Path.GetFullPath(path);
            m_version = version;
            m_name = name;
            m_softwareVersion = softwareVersion;
            m_options = options;
            IncludeSubDirectories = includeSubDirectories;
        }

        /// <summary>
        /// Number of items in the queue.
        /// </summary>
        public int Count
        {
            get
            {
                EnsureLoaded();
                lock (m_lock)
                {
                    return m_items.Count;
                }
            }
        }

        /// <summary>
        /// The item with the unique id <paramref name="uniqueId"/>, or null.
        /// </summary>
        public T this[string uniqueId]
        {
            get
            {
                if (uniqueId == null)
                {
                    return null;
                }
                EnsureLoaded();
                lock (m_lock)
                {
                    return m_items.TryGetValue(uniqueId, out Entry entry) ? entry.Item : null;
                }
            }
        }

        /// <summary>
        /// The items held now, in no particular order; later changes do not affect the copy.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            EnsureLoaded();
            List<T> items;
            lock (m_lock)
            {
                items = m_items.Values.Select(e => e.Item).ToList();
            }
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private protected string QueuePath { get; }

        private protected bool IncludeSubDirectories { get; }

        /// <summary>
        /// Writes <paramref name="item"/> to <c>&lt;FileNameWithoutExt&gt;.item</c> in the queue
        /// folder, replacing its earlier file. If the item was stored under another file name, that
        /// file is removed.
        /// </summary>
        public virtual void Enqueue(T item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            if (string.IsNullOrEmpty(item.FileNameWithoutExt))
            {
                throw new ArgumentException("The item has no file name.", nameof(item));
            }
            EnsureLoaded();
            Directory.CreateDirectory(QueuePath);
            string file = Path.Combine(QueuePath, item.FileNameWithoutExt + ItemExtension);
            CustomXmlSerializer.WriteToFile(CustomXmlSerializer.Serialize(item, m_version, m_name, m_softwareVersion), file, m_options);

            string replaced;
            lock (m_lock)
            {
                replaced = Put(file, item);
            }
            if (replaced != null)
            {
                try
                {
                    File.Delete(replaced);
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    log.Warn(ex, "Earlier file {0} of {1} could not be removed", replaced, item.UniqueID);
                }
            }
            OnItemsChanged();
        }

        /// <summary>
        /// Removes <paramref name="item"/> and its file from the queue. An item that is not in the
        /// queue is ignored.
        /// </summary>
        public virtual void Dequeue(T item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            EnsureLoaded();
            string file = null;
            lock (m_lock)
            {
                if (!string.IsNullOrEmpty(item.UniqueID) && m_items.TryGetValue(item.UniqueID, out Entry entry))
                {
                    file = entry.File;
                    m_items.Remove(item.UniqueID);
                    m_keysByFile.Remove(file);
                }
            }
            if (file == null && !string.IsNullOrEmpty(item.FileNameWithoutExt))
            {
                file = Path.Combine(QueuePath, item.FileNameWithoutExt + ItemExtension);
                Forget(file);
            }
            if (file != null && File.Exists(file))
            {
                File.Delete(file);
            }
            OnItemsChanged();
        }

        /// <summary>
        /// Called after the items changed.
        /// </summary>
        internal virtual void OnItemsChanged()
        {
        }

        /// <summary>
        /// True for the name of an item file.
        /// </summary>
        internal static bool IsItemFile(string path)
        {
            return path.EndsWith(ItemExtension, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Reads all item files of the folder again. Unreadable files are logged and left out.
        /// </summary>
        internal void Reload()
        {
            var loaded = new List<KeyValuePair<string, T>>();
            try
            {
                SearchOption option = IncludeSubDirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
                foreach (string file in Directory.EnumerateFiles(QueuePath, "*" + ItemExtension, option).Where(IsItemFile))
                {
                    T item = TryRead(file);
                    if (item != null)
                    {
                        loaded.Add(new KeyValuePair<string, T>(file, item));
                    }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                log.Warn(ex, "Queue folder {0} cannot be read", QueuePath);
            }
            lock (m_lock)
            {
                m_items.Clear();
                m_keysByFile.Clear();
                foreach (KeyValuePair<string, T> pair in loaded)
                {
                    Put(pair.Key, pair.Value);
                }
                m_loaded = true;
            }
            OnItemsChanged();
        }

        /// <summary>
        /// Forgets all items, e.g. while the folder is out of reach.
        /// </summary>
        internal void ClearItems()
        {
            lock (m_lock)
            {
                m_items.Clear();
                m_keysByFile.Clear();
                m_loaded = true;
            }
            OnItemsChanged();
        }

        /// <summary>
        /// Reads the item file <paramref name="file"/> again, or forgets it if it is gone.
        /// </summary>
        internal void Refresh(string file)
        {
            if (!File.Exists(file))
            {
                Forget(file);
                return;
            }
            T item = TryRead(file);
            if (item == null)
            {
                return;
            }
            lock (m_lock)
            {
                Put(file, item);
            }
            OnItemsChanged();
        }

        /// <summary>
        /// Forgets the item of <paramref name="file"/>.
        /// </summary>
        internal void Forget(string file)
        {
            bool removed;
            lock (m_lock)
            {
                removed = RemoveFile(file);
            }
            if (removed)
            {
                OnItemsChanged();
            }
        }

        /// <summary>
        /// Forgets the items of all files below the folder <paramref name="folder"/>.
        /// </summary>
        internal void ForgetFolder(string folder)
        {
            string prefix = folder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            bool removed = false;
            lock (m_lock)
            {
                foreach (string file in m_keysByFile.Keys.Where(f => f.StartsWith(prefix, PathComparer == StringComparer.Ordinal ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase)).ToArray())
                {
                    removed |= RemoveFile(file);
                }
            }
            if (removed)
            {
                OnItemsChanged();
            }
        }

        private void EnsureLoaded()
        {
            if (!Volatile.Read(ref m_loaded))
            {
                Reload();
            }
        }

        private T TryRead(string file)
        {
            string folder = Path.GetDirectoryName(file);
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    T item = CustomXmlDeserializer.DeserializeTypeFile<T>(file, m_version, HasDirectoryConstructor ? new object[] { folder } : null);
                    item.DeserializedFrom = folder;
                    item.FileNameWithoutExt = Path.GetFileNameWithoutExtension(file);
                    return item;
                }
                catch (IOException ex) when (attempt < 3 && !(ex is FileNotFoundException) && !(ex is DirectoryNotFoundException))
                {
                    // Most likely still being written by another process.
                    Thread.Sleep(50 * attempt);
                }
                catch (Exception ex)
                {
                    log.Warn(ex, "Queue item {0} cannot be read", file);
                    return null;
                }
            }
        }

        /// <summary>
        /// Stores <paramref name="item"/> as the content of <paramref name="file"/>. Returns the
        /// file the same item was known under before, if that is another one.
        /// </summary>
        private string Put(string file, T item)
        {
            RemoveFile(file);
            string key = string.IsNullOrEmpty(item.UniqueID) ? file : item.UniqueID;
            string earlier = null;
            if (m_items.TryGetValue(key, out Entry entry) && PathComparer.Compare(entry.File, file) != 0)
            {
                earlier = entry.File;
                m_keysByFile.Remove(earlier);
            }
            m_items[key] = new Entry(item, file);
            m_keysByFile[file] = key;
            return earlier;
        }

        private bool RemoveFile(string file)
        {
            if (!m_keysByFile.TryGetValue(file, out string key))
            {
                return false;
            }
            m_keysByFile.Remove(file);
            if (m_items.TryGetValue(key, out Entry entry) && PathComparer.Compare(entry.File, file) == 0)
            {
                m_items.Remove(key);
            }
            return true;
        }

        private sealed class Entry
        {
            internal Entry(T item, string file)
            {
                Item = item;
                File = file;
            }

            internal T Item { get; }

            internal string File { get; }
        }
    }
}
