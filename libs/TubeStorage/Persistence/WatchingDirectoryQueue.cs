using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using NLog;
using TubeStorage.Xml;

namespace TubeStorage.Persistence
{
    /// <summary>
    /// <see cref="DirectoryQueue{T}"/> whose items follow the folder: a file system watcher reads
    /// item files that are created, changed or renamed and forgets deleted ones, whoever changed
    /// them. Every few seconds the folder is checked; when it becomes reachable or unreachable
    /// (e.g. a network share) <see cref="OnStateChanged"/> is called, the items are read again or
    /// forgotten, and the watcher is restarted.
    /// </summary>
    public class WatchingDirectoryQueue<T> : DirectoryQueue<T>, INotifyPropertyChanged, IDisposable where T : class, IDirectoryItem
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        private const int StateCheckMilliseconds = 5000;

        private readonly string m_description;
        private readonly object m_stateLock = new object();
        private readonly Timer m_stateTimer;
        private FileSystemWatcher m_watcher;
        private bool? m_accessible;
        private volatile bool m_restartRequested;
        private volatile bool m_disposed;

        /// <summary>
        /// Queue in the folder <paramref name="path"/> served by <paramref name="machineName"/>.
        /// </summary>
        /// <param name="path">Queue folder.</param>
        /// <param name="version">Object version of the items.</param>
        /// <param name="name">Root element name of the item files.</param>
        /// <param name="softwareVersion">Software version recorded in the item files.</param>
        /// <param name="machineName">Machine the folder belongs to (for the log).</param>
        /// <param name="publicName">Name of the queue (for the log).</param>
        /// <param name="options">Options for writing the item files.</param>
        public WatchingDirectoryQueue(string path, int version, string name, Version softwareVersion, string machineName, string publicName, FileOptions options)
            : base(path, version, name, softwareVersion, false, options)
        {
            m_description = $"'{publicName}' of {machineName} ({QueuePath})";
            m_stateTimer = new Timer(_ => CheckState());
            Start();
        }

        /// <summary>
        /// Queue in the folder <paramref name="path"/>.
        /// </summary>
        /// <param name="path">Queue folder.</param>
        /// <param name="version">Object version of the items.</param>
        /// <param name="name">Root element name of the item files.</param>
        /// <param name="softwareVersion">Software version recorded in the item files.</param>
        /// <param name="includeSubDirectories">Item files in subfolders belong to the queue too.</param>
        /// <param name="options">Options for writing the item files.</param>
        /// <param name="cleanUp">This queue owns the folder: temporary files of writes that were
        /// cut off are deleted at start. Leave false where other processes write to the folder.</param>
        public WatchingDirectoryQueue(string path, int version, string name, Version softwareVersion, bool includeSubDirectories, FileOptions options, bool cleanUp)
            : base(path, version, name, softwareVersion, includeSubDirectories, options)
        {
            m_description = QueuePath;
            m_stateTimer = new Timer(_ => CheckState());
            if (cleanUp)
            {
                RemoveTemporaryFiles();
            }
            Start();
        }

        /// <summary>
        /// Raised when a property changes; <c>Count</c> when the items change.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stops watching the folder.
        /// </summary>
        public void Dispose()
        {
            m_disposed = true;
            m_stateTimer.Dispose();
            lock (m_stateLock)
            {
                StopWatcher();
            }
        }

        /// <summary>
        /// Called when the folder becomes reachable (true) or unreachable (false), and once at
        /// construction with the first state.
        /// </summary>
        protected virtual void OnStateChanged(bool isAccessible)
        {
            log.Info("Queue {0} is {1}", m_description, isAccessible ? "reachable" : "not reachable");
        }

        /// <summary>
        /// Raises <see cref="PropertyChanged"/>.
        /// </summary>
        protected void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }

        internal override void OnItemsChanged()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
        }

        private void Start()
        {
            CheckState();
            m_stateTimer.Change(StateCheckMilliseconds, StateCheckMilliseconds);
        }

        private void CheckState()
        {
            if (!Monitor.TryEnter(m_stateLock))
            {
                return;
            }
            bool accessible;
            bool changed;
            try
            {
                if (m_disposed)
                {
                    return;
                }
                accessible = Directory.Exists(QueuePath);
                if (!accessible)
                {
                    StopWatcher();
                    if (m_accessible != false)
                    {
                        ClearItems();
                    }
                }
                else if (m_watcher == null || m_restartRequested)
                {
                    m_restartRequested = false;
                    // Watch first, then read, so no change falls between the two.
                    StartWatcher();
                    Reload();
                }
                changed = m_accessible != accessible;
                m_accessible = accessible;
            }
            catch (Exception ex)
            {
                log.Error(ex, "State check of queue {0} failed", m_description);
                return;
            }
            finally
            {
                Monitor.Exit(m_stateLock);
            }
            if (changed)
            {
                OnStateChanged(accessible);
            }
        }

        private void StartWatcher()
        {
            StopWatcher();
            var watcher = new FileSystemWatcher(QueuePath)
            {
                IncludeSubdirectories = IncludeSubDirectories,
                NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite,
                InternalBufferSize = 64 * 1024,
            };
            watcher.Created += OnCreated;
            watcher.Changed += OnChanged;
            watcher.Deleted += OnDeleted;
            watcher.Renamed += OnRenamed;
            watcher.Error += OnError;
            watcher.EnableRaisingEvents = true;
            m_watcher = watcher;
        }

        private void StopWatcher()
        {
            FileSystemWatcher watcher = m_watcher;
            m_watcher = null;
            if (watcher != null)
            {
                watcher.EnableRaisingEvents = false;
                watcher.Dispose();
            }
        }

        private void OnCreated(object sender, FileSystemEventArgs e)
        {
            Handle(() => Added(e.FullPath));
        }

        private void OnChanged(object sender, FileSystemEventArgs e)
        {
            Handle(() =>
            {
                if (IsItemFile(e.FullPath))
                {
                    Refresh(e.FullPath);
                }
            });
        }

        private void OnDeleted(object sender, FileSystemEventArgs e)
        {
            Handle(() => Removed(e.FullPath));
        }

        private void OnRenamed(object sender, RenamedEventArgs e)
        {
            Handle(() =>
            {
                Removed(e.OldFullPath);
                Added(e.FullPath);
            });
        }

        private void OnError(object sender, ErrorEventArgs e)
        {
            // E.g. the watcher's buffer overflowed or the share went away: start over.
            log.Warn(e.GetException(), "Watching queue {0} failed", m_description);
            m_restartRequested = true;
            ThreadPool.QueueUserWorkItem(_ => CheckState());
        }

        private void Added(string path)
        {
            if (IsItemFile(path))
            {
                Refresh(path);
            }
            else if (IncludeSubDirectories && Directory.Exists(path))
            {
                foreach (string file in Directory.EnumerateFiles(path, "*" + ItemExtension, SearchOption.AllDirectories))
                {
                    if (IsItemFile(file))
                    {
                        Refresh(file);
                    }
                }
            }
        }

        private void Removed(string path)
        {
            if (IsItemFile(path))
            {
                Forget(path);
            }
            else if (IncludeSubDirectories)
            {
                ForgetFolder(path);
            }
        }

        private void Handle(Action action)
        {
            if (m_disposed)
            {
                return;
            }
            try
            {
                action();
            }
            catch (Exception ex)
            {
                log.Warn(ex, "Change in queue {0} could not be followed", m_description);
            }
        }

        private void RemoveTemporaryFiles()
        {
            if (!Directory.Exists(QueuePath))
            {
                return;
            }
            SearchOption option = IncludeSubDirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            try
            {
                foreach (string file in Directory.EnumerateFiles(QueuePath, "*" + ItemExtension + ".*" + CustomXmlSerializer.TempExtension, option))
                {
                    File.Delete(file);
                    log.Info("Removed {0}, left by an interrupted write", file);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                log.Warn(ex, "Temporary files of queue {0} could not be removed", m_description);
            }
        }
    }
}
