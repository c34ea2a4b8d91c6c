/*
 * Runs a lowest-priority background thread that scans for roll ticket files again and again, and
 * archives each ticket whose state setting allows it. Initialize must succeed before Start or
 * Stop. It needs the user, licence and settings services, and chooses either the rewinder setup
 * (temp folder, top level only, fixed settings) or the normal one (order ticket folder searched
 * recursively, stored settings). Each pass is followed by a 60-second wait that Stop can cut
 * short. A ticket is handled only while its file lock is held and the archiver has exclusive use
 * of the roll.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using AuxiliaryFunctions.Extensions;

using NLog;

using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;

using TubeResources;

using TubeStorage.Persistence;
using TubeStorage.Xml;

using TubeSystem.Objects.Orders;

namespace TubeSystem.Workflow.Archiving
{
    public class TicketArchiver : ITicketArchiver, IInitializableService, IService
    {
        private CancellationTokenSource m_cancelSource;
        private ArchiverContext m_archiver;
        private Thread m_archiverThread;
        private const int ArchivingPauseTimeSeconds = 60;

        private static Logger log = LogManager.GetCurrentClassLogger();
        private string m_SearchDirectory;
        private SearchOption m_SearchOption;

        public bool IsRunning { get { return m_archiverThread != null && m_archiverThread.IsAlive; } }
        private CancellationToken m_cancelToken { get { return m_cancelSource.Token; } }

        public bool Initialized { get; private set; }

        public ServiceType ServiceType { get { return ServiceType.TicketArchiver; } }

        public TicketArchiver() : base()
        {
            this.Register();
        }

        public void Start()
        {
            if (!this.Initialized)
                throw new InvalidOperationException("Not yet initialized!");

            // A repeated Start while a thread exists does nothing; Stop clears both fields, so a
            // later Start creates a fresh thread and token.
            if (m_archiverThread == null)
            {
                m_cancelSource = new CancellationTokenSource();
                m_archiverThread = new Thread(Execute);
                m_archiverThread.Priority = ThreadPriority.Lowest;
                m_archiverThread.Start();
            }
        }

        public void Stop()
        {
            if (!this.Initialized)
                throw new InvalidOperationException("Not yet initialized!");

            if (IsRunning)
            {
                m_cancelSource.Cancel();
                // Raising the priority before Join lets the cancelled thread be scheduled promptly
                // while Stop blocks.
                m_archiverThread.Priority = ThreadPriority.Normal;
                m_archiverThread.Join();

                m_cancelSource = null;
                m_archiverThread = null;
            }
        }

        public void Initialize()
        {
            // If a service is missing, Initialized stays false, so a later call can try again;
            // until then Start and Stop throw.
            if (this.GetRegistry()[ServiceType.User] == null ||
                this.GetRegistry()[ServiceType.Licences] == null ||
                this.GetRegistry()[ServiceType.Settings] == null)
                return;

            ArchivingSettings settings;
            if (((ILicenseService)this.GetRegistry()[ServiceType.Licences]).IsQLinkRewinder())
            {
                m_SearchDirectory = nqDirectory.PathTemp;
                m_SearchOption = SearchOption.TopDirectoryOnly;

                settings = new RewinderArchivingSettings();
                settings.Register();
            }
            else
            {
                m_SearchDirectory = Path.Combine(nqDirectory.PathOrders, nqDirectory.TicketSystem);
                m_SearchOption = SearchOption.AllDirectories;

                settings = new ArchivingSettings();
                settings.Register();
            }

            // The context receives the same settings object that was just registered as a service.
            m_archiver = new ArchiverContext(settings);
            this.Initialized = true;
        }

        /// <summary>
        /// The loop runs on the dedicated thread until Stop cancels it.
        /// </summary>
        private void Execute()
        {
            while (!m_cancelToken.IsCancellationRequested)
            {
                EnumerateTickets();

                try
                {
                    // Cancellation makes Wait throw; the exception is swallowed, and the loop
                    // condition then ends the thread.
                    Task.Delay(TimeSpan.FromSeconds(ArchivingPauseTimeSeconds), m_cancelToken).Wait();
                }
                catch (Exception)
                { }
            }
        }
        
        private void EnumerateTickets()
        {
            try
            {
                // ToArray takes a snapshot of the file list before any ticket is processed; an
                // error while listing, such as a missing folder, is swallowed by the outer catch
                // and ends the pass.
                var ticketFileNames = Directory.EnumerateFiles(m_SearchDirectory, "*.item", m_SearchOption).ToArray();

                foreach (var ticketFileName in ticketFileNames)
                {
                    if (m_cancelToken.IsCancellationRequested)
                        return;

                    try
                    {
                        // The file can disappear after the snapshot, for example when an earlier
                        // ticket's archiving deleted its folder.
                        if(File.Exists(ticketFileName))
                        {
                            // Ensure File is not locked!
                            using (var itemFileLock = new FileLock(ticketFileName))
                            {
                                // Archiving runs only when this lock was obtained; otherwise the
                                // ticket waits for the next pass.
                                if (itemFileLock.IsLocked)
                                    ArchiveTicket(m_archiver, ticketFileName);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        log.Warn(e, "Error during processing of {0}. ", ticketFileName);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        internal static void ArchiveTicket(IArchiverContext archiver, string ticketFileName)
        {
            // The ticket's folder is passed to the deserializer as an extra argument, with the
            // same version 1 that StoreTicket writes.
            var ticket = CustomXmlDeserializer.DeserializeTypeFile<RollTicket>(ticketFileName, 1, new object[] { Path.GetDirectoryName(ticketFileName) });
            var rollUsers = new RollUserList(ticket);

            // Some roll ticket properties need processing before they can be used in archiving decision
            if (ticket.NeedsRenaming || archiver.CanArchive(ticket))
            {
                //Make sure only archiver or user can modify roll ticket
                if (!rollUsers.RegisterExclusive("Archiver", 0))
                {
                    // Another user holds the roll, so the ticket is left for a later pass.
                    return;
                }

                try
                {
                    // A corrected directory name is saved at once, so the correction is kept even
                    // when archiving is not yet due.
                    if (ticket.CorrectDirectoryName())
                    {
                        ticket.FileNameWithoutExt = null;
                        ticket.StoreTicket(ticketFileName);
                    }

                    // Determine if roll is ready for archiving
                    if (archiver.CanArchive(ticket) && archiver.Archive(ticket))
                    {
                        // The ticket file is removed only after the strategy reports success, so a
                        // failed archive is retried on the next pass.
                        File.Delete(ticketFileName);
                    }
                }
                finally
                {
                    // This runs in finally, so the exclusive claim is released even when archiving
                    // throws; if the release fails within the 3000 timeout, the failure is only
                    // logged.
                    if (!rollUsers.Unregister("Archiver", 3000))
                    {
                        log.Warn("Couldn't unregister {0} for roll {1}", "Archiver", ticket.RollUniqueID);
                    }
                }
            }
        }
    }
}
