using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using NLog;
using TubeContracts.Configuration;
using TubeSystem.Objects.Orders;

namespace TubeSystem.Workflow
{
    /// <summary>
    /// Users (programs and stations) working on one roll, kept in a file beside the roll's folder
    /// so every process sees them and copies of the folder do not take them along. A roll without
    /// a folder has nothing to guard.
    /// </summary>
    public class RollUserList
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        public const string FileExtension = ".users";

        private readonly string m_Directory;

        public RollUserList(IRollTicket roll)
        {
            m_Directory = roll.AbsoluteDirectory;
            RollUniqueID = roll.RollUniqueID;
        }

        /// <summary>
        /// How long the calls without a timeout wait for the list.
        /// </summary>
        public const int DefaultTimeoutMs = 1000;

        public string RollUniqueID { get; }

        private string FilePath => m_Directory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + FileExtension;

        /// <summary>
        /// Registers user if no other user holds the roll; waits up to timeoutMs for the list.
        /// </summary>
        public bool RegisterExclusive(string user, int timeoutMs)
        {
            return Change(timeoutMs, users =>
            {
                if (users.Any(u => u != user))
                {
                    return false;
                }
                if (!users.Contains(user))
                {
                    users.Add(user);
                }
                return true;
            });
        }

        /// <summary>
        /// Registers user for working on the roll in the given mode: a viewer beside the other
        /// users, any other mode only when no other user holds the roll. Waits up to timeout for
        /// the list.
        /// </summary>
        public bool TryRegisterRollUser(string user, WorkflowEditorMode mode, TimeSpan timeout)
        {
            int timeoutMs = (int)timeout.TotalMilliseconds;
            if (mode != WorkflowEditorMode.Viewer)
            {
                return RegisterExclusive(user, timeoutMs);
            }
            return Change(timeoutMs, users =>
            {
                if (!users.Contains(user))
                {
                    users.Add(user);
                }
                return true;
            });
        }

        /// <summary>
        /// The users of the roll, one per line; empty when there are none or the list could not be
        /// read.
        /// </summary>
        public string GetUsersString()
        {
            var current = new List<string>();
            if (!File.Exists(FilePath))
            {
                return string.Empty;
            }
            Change(1000, users =>
            {
                current.AddRange(users);
                return false;
            });
            return string.Join(Environment.NewLine, current);
        }

        /// <summary>
        /// Removes user; false only when the list could not be reached within timeoutMs.
        /// </summary>
        public bool Unregister(string user, int timeoutMs = DefaultTimeoutMs)
        {
            return Change(timeoutMs, users =>
            {
                users.Remove(user);
                return true;
            });
        }

        /// <summary>
        /// Registers user as a reader of the roll beside its other users; false only when the
        /// list could not be reached within timeoutMs.
        /// </summary>
        public bool RegisterReader(string user, int timeoutMs = DefaultTimeoutMs)
        {
            return TryRegisterRollUser(user, WorkflowEditorMode.Viewer, TimeSpan.FromMilliseconds(timeoutMs));
        }

        /// <summary>
        /// Runs change on the users read from the file while the file is held exclusively and
        /// writes them back when change returns true.
        /// </summary>
        private bool Change(int timeoutMs, Func<List<string>, bool> change)
        {
            if (string.IsNullOrWhiteSpace(m_Directory) || (!Directory.Exists(m_Directory) && !File.Exists(FilePath)))
            {
                return true;
            }

            var end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (true)
            {
                try
                {
                    using (var stream = new FileStream(FilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
                    {
                        var users = new List<string>();
                        using (var reader = new StreamReader(stream, System.Text.Encoding.UTF8, false, 1024, true))
                        {
                            string line;
                            while ((line = reader.ReadLine()) != null)
                            {
                                if (line.Length > 0) users.Add(line);
                            }
                        }
                        if (!change(users))
                        {
                            return false;
                        }
                        stream.SetLength(0);
                        using (var writer = new StreamWriter(stream, new System.Text.UTF8Encoding(false)))
                        {
                            users.ForEach(writer.WriteLine);
                        }
                        if (users.Count > 0)
                        {
                            return true;
                        }
                    }
                    File.Delete(FilePath);
                    return true;
                }
                catch (IOException e)
                {
                    if (DateTime.Now >= end)
                    {
                        log.Info(e, "Roll user list {0} is busy.", FilePath);
                        return false;
                    }
                    Thread.Sleep(50);
                }
            }
        }
    }
}
