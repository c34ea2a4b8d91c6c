using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Native;
using NLog;
using TubeSystem;

namespace Brilato.Core.Film
{
    /// <summary>
    /// What the film recorder records, in the order the settings window lists it.
    /// </summary>
    public enum RecordingMode
    {
        Continuous,
        NumberOfRepeats
    }

    /// <summary>
    /// The film recorder (the settings window's recorder page): how it records while
    /// tsProductionData.MakeFilm is set.
    /// </summary>
    public class FilmMaker
    {
        public static FilmMaker Instance { get; } = new FilmMaker();

        public RecordingMode Mode { get; private set; }

        /// <summary>
        /// Repeats recorded in RecordingMode.NumberOfRepeats.
        /// </summary>
        public int NumberOfRepeatsToRecord { get; set; }

        public void ChangeMode(RecordingMode mode)
        {
            Mode = mode;
        }

        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        private string m_Folder;
        private int m_RecordedRepeats;

        /// <summary>
        /// True from the first recorded repeat until the recording stops.
        /// </summary>
        public bool IsRecording
        {
            get { return m_Folder != null; }
        }

        /// <summary>
        /// Saves the repeat (a snapshot of the ring buffer, read under the ring buffer's lock) as
        /// the next picture of the film; the first one starts a new film folder below the
        /// snapshot folder. Returns false when the film is complete (the number of repeats to
        /// record is reached), true while it goes on.
        /// </summary>
        public bool Record(ExclusiveNativeBuffer ringBuffer, ExclusiveNativeSnapshootBuffer repeat)
        {
            if (m_Folder == null)
            {
                m_Folder = Path.Combine(nqDirectory.pathSnapshot, "Film", DateTime.Now.ToString("yyyyMMdd_HHmmss"));
                Directory.CreateDirectory(m_Folder);
                m_RecordedRepeats = 0;
                log.Info("Film recording ({0}) started in {1}", Mode, m_Folder);
            }

            ringBuffer.Lock();
            try
            {
                using (Bitmap picture = repeat.ToBitmap())
                    picture.Save(Path.Combine(m_Folder, string.Format("{0:000000}.png", m_RecordedRepeats)), ImageFormat.Png);
            }
            finally
            {
                ringBuffer.Unlock();
            }
            m_RecordedRepeats++;

            if (Mode == RecordingMode.NumberOfRepeats && m_RecordedRepeats >= NumberOfRepeatsToRecord)
            {
                Stop();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Ends the film; the next recorded repeat starts a new one.
        /// </summary>
        public void Stop()
        {
            if (m_Folder == null)
                return;
            log.Info("Film recording stopped after {0} repeats", m_RecordedRepeats);
            m_Folder = null;
        }
    }
}
