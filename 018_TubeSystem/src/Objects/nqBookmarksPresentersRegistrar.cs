using System.Collections.Generic;
using TubeContracts.Rollmap;

namespace TubeSystem.Objects
{
    /// <summary>
    /// Holds the presenters that show the bookmarks (roll maps, the strobe window) and tells them
    /// about changes.
    /// </summary>
    public class nqBookmarksPresentersRegistrar
    {
        private readonly object m_Lock = new object();
        private readonly List<IDefectBookmarksPresenter> m_Presenters = new List<IDefectBookmarksPresenter>();

        /// <summary>
        /// A presenter registered twice is told once.
        /// </summary>
        public void RegisterPresenter(IDefectBookmarksPresenter presenter)
        {
            lock (m_Lock)
            {
                if (!m_Presenters.Contains(presenter))
                {
                    m_Presenters.Add(presenter);
                }
            }
        }

        public void UnregisterPresenter(IDefectBookmarksPresenter presenter)
        {
            lock (m_Lock)
            {
                m_Presenters.Remove(presenter);
            }
        }

        public void NotifyUpdate(bool aReverseDirection, nqDefectBookmarksData aBookmarksData)
        {
            IDefectBookmarksPresenter[] presenters;
            lock (m_Lock)
            {
                presenters = m_Presenters.ToArray();
            }
            foreach (IDefectBookmarksPresenter presenter in presenters)
            {
                presenter.NotifyUpdate(aReverseDirection, aBookmarksData);
            }
        }
    }
}
