using System;
using System.Collections.Concurrent;
using System.Threading;
using NLog;
using TubeBase;
using TubeRecorder.DefectFile;
using TubeSystem.Objects;
using TubeSystem.Objects.Orders;

namespace Brilato.Core
{
    /// <summary>
    /// Reads the images of the defects the user selects on a QLink roll map from the roll's defect
    /// file into the defect image buffers, on a thread of its own, and asks the viewing thread to
    /// show them (a ShowDefectImageTask in SequentialTasks.ConcurrentTasksQLink). Requests are
    /// worked off in the order they come.
    /// </summary>
    public class nQLinkDynamicRollMapProcessingClass : IDisposable
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        private readonly DefectImageBuffers m_Buffers;
        private readonly BlockingCollection<SequentialTask> m_Tasks;
        private readonly object m_Lock = new object();
        private readonly BlockingCollection<Action> m_Requests = new BlockingCollection<Action>();
        private readonly Thread m_Worker;
        private RollTicket m_Ticket;
        private nqDefectFile m_DefectFile;

        public nQLinkDynamicRollMapProcessingClass(DefectImageBuffers imageBuffers, RollTicket ticket, nqDefectFile defectFile)
            : this(imageBuffers, ticket, defectFile, SequentialTasks.ConcurrentTasksQLink)
        {
        }

        /// <summary>
        /// Asks the viewing thread that works off tasks to show the images.
        /// </summary>
        protected nQLinkDynamicRollMapProcessingClass(DefectImageBuffers imageBuffers, RollTicket ticket, nqDefectFile defectFile, BlockingCollection<SequentialTask> tasks)
        {
            m_Buffers = imageBuffers;
            m_Tasks = tasks;
            m_Ticket = ticket;
            // The file the running roll writes is read through a shared reader of its own.
            m_DefectFile = defectFile?.Mode == nqDefectFile.nqDefectFileMode.fmWrite ? new nqDefectFile(defectFile) : defectFile;
            m_Worker = new Thread(Work)
            {
                Name = "QLink roll map processing",
                IsBackground = true
            };
            m_Worker.Start();
        }

        /// <summary>
        /// State of the reading thread.
        /// </summary>
        public ThreadState? ThreadState => m_Worker?.ThreadState;

        /// <summary>
        /// Reads the images of another roll from now on.
        /// </summary>
        public void SetDefectFile(nqDefectFile defectFile, RollTicket ticket)
        {
            lock (m_Lock)
            {
                m_DefectFile = defectFile;
                m_Ticket = ticket;
            }
        }

        /// <summary>
        /// Shows the reference of the roll's start without a defect: the first reference of the
        /// file, or with lastReference (an inverted roll, whose start is the end of the file) the
        /// last one.
        /// </summary>
        public void ShowReferenceImage(bool lastReference)
        {
            Request(() => LoadReference(lastReference));
        }

        /// <summary>
        /// Shows the images of the selected defect (the file entry of its storage index), with the
        /// lanes of wasteMask marked as waste.
        /// </summary>
        public void SelectStorageIndicies(SelectedDefect defect, uint wasteMask)
        {
            int entry = defect.LaneError.DefectStorageIndex;
            Request(() => LoadDefect(entry, wasteMask));
        }

        /// <summary>
        /// Runs request on the reading thread after the requests before it.
        /// </summary>
        protected void Request(Action request)
        {
            if (!m_Requests.IsAddingCompleted)
                m_Requests.Add(request);
        }

        /// <summary>
        /// Stops the reading thread after the request it works on.
        /// </summary>
        public void Dispose()
        {
            m_Requests.CompleteAdding();
            if (Thread.CurrentThread != m_Worker && !m_Worker.Join(5000))
                log.Warn("Roll map processing thread did not stop within 5 s");
            if (m_DefectFile?.Mode == nqDefectFile.nqDefectFileMode.fmShared)
                m_DefectFile.Dispose();
        }

        private void Work()
        {
            foreach (Action request in m_Requests.GetConsumingEnumerable())
            {
                try
                {
                    request();
                }
                catch (Exception ex)
                {
                    log.Error(ex, "Defect images could not be read");
                }
            }
        }

        private void LoadReference(bool lastReference)
        {
            nqDefectFile file;
            RollTicket ticket;
            lock (m_Lock)
            {
                file = m_DefectFile;
                ticket = m_Ticket;
            }
            if (file == null)
                return;

            bool read = lastReference ? file.ReadLastReference() : file.ReadFirstReference();
            if (!read)
            {
                log.Info("Defect file of roll {0} holds no reference", ticket);
                return;
            }

            Fill(m_Buffers.ReferenceImage, b => file.CurrentEntry.AsReferenceImageToBuffer(b));
            Fill(m_Buffers.DefectImage, b => b.ColumnsInUse = 0);
            Fill(m_Buffers.DefectMaskImage, b => b.ColumnsInUse = 0);
            m_Tasks.Add(new ShowDefectImageTask(ticket, 0) { DefectImages = m_Buffers, RegQuality = 1 });
        }

        private void LoadDefect(int entry, uint wasteMask)
        {
            nqDefectFile file;
            RollTicket ticket;
            lock (m_Lock)
            {
                file = m_DefectFile;
                ticket = m_Ticket;
            }
            if (file == null || entry < 0)
                return;

            if (!file.GotoAndReadEntry((ulong)entry))
            {
                log.Warn("Entry {0} of the defect file of roll {1} could not be read", entry, ticket);
                return;
            }

            DefectFileEntryData data = file.CurrentEntry;
            Fill(m_Buffers.ReferenceImage, b => data.AsReferenceImageToBuffer(b));
            Fill(m_Buffers.DefectImage, b => data.AsDefectImageToBuffer(b));
            Fill(m_Buffers.DefectMaskImage, b => data.AsDefectMaskToBgraBuffer(b));
            m_Tasks.Add(new ShowDefectImageTask(ticket, wasteMask) { DefectImages = m_Buffers, RegQuality = data.RegQuality });
            OnDefectLoaded(data);
        }

        /// <summary>
        /// Called on the reading thread when the images of a defect entry are in the buffers.
        /// </summary>
        protected virtual void OnDefectLoaded(DefectFileEntryData data)
        {
        }

        private static void Fill(Native.ExclusiveNativeBuffer buffer, Action<Native.ExclusiveNativeBuffer> fill)
        {
            buffer.Lock();
            try
            {
                fill(buffer);
            }
            finally
            {
                buffer.Unlock();
            }
        }
    }
}
