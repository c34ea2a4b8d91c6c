using System.Collections.Generic;
using System.IO;
using TubeStorage.Binary;
using TubeContracts.Rollmap;
using TubeWpfControls.EventDefinition;

namespace TubeSystem.Objects
{
    /// <summary>
    /// Bookmarks of a roll: repeats with defects, repeats where the reference image was taken and
    /// the stretches where inspection was off. Only the inspection off/on stretches are stored;
    /// the other marks follow from the defect file.
    /// </summary>
    public class nqDefectBookmarksData : IBinaryAccess, IDefectBookmarksData
    {
        private readonly nqBookmarksPresentersRegistrar m_Registrar;
        private double m_LastDefectBookmark = double.MinValue;

        public readonly List<double> DefectBookmarks = new List<double>(20000);
        public readonly List<double> ReferenceBookmarks = new List<double>(200);

        /// <summary>
        /// Starts with one open stretch from 0; On equal to double.MaxValue marks a stretch not yet
        /// closed.
        /// </summary>
        public nqListOffOn InspectionOffOnCollection = new nqListOffOn(200) { new nqOffOn { Off = 0, On = double.MaxValue } };

        /// <summary>
        /// For reading from binary data.
        /// </summary>
        public nqDefectBookmarksData()
        {
        }

        public nqDefectBookmarksData(DefectsData parent, nqBookmarksPresentersRegistrar registrar)
        {
            m_Registrar = registrar;
        }

        private bool m_ReverseDirection;

        /// <summary>
        /// Direction the roll map shows the roll in; presenters are told when it changes.
        /// </summary>
        public bool ReverseDirection
        {
            get { return m_ReverseDirection; }
            set
            {
                if (value != m_ReverseDirection)
                {
                    m_ReverseDirection = value;
                    NotifyPresenter();
                }
            }
        }

        private void NotifyPresenter()
        {
            m_Registrar?.NotifyUpdate(m_ReverseDirection, this);
        }

        /// <summary>
        /// A position equal to the last one added is skipped.
        /// </summary>
        public void AddNewDefectBookmark(double position)
        {
            if (position == m_LastDefectBookmark)
            {
                return;
            }
            lock (DefectBookmarks)
            {
                DefectBookmarks.Add(position);
            }
            m_LastDefectBookmark = position;
            NotifyPresenter();
        }

        public void AddNewReferenceBookmark(double position)
        {
            lock (ReferenceBookmarks)
            {
                ReferenceBookmarks.Add(position);
            }
            NotifyPresenter();
        }

        /// <summary>
        /// Past the last stretch a new open stretch begins; inside it, the last stretch ends one
        /// repeat before position.
        /// </summary>
        public void AddNewInspectionOffBookmark(double position)
        {
            lock (InspectionOffOnCollection)
            {
                if (InspectionOffOnCollection.Count > 0 && position <= InspectionOffOnCollection[InspectionOffOnCollection.Count - 1].On)
                {
                    InspectionOffOnCollection[InspectionOffOnCollection.Count - 1].On = position - 1;
                }
                else
                {
                    InspectionOffOnCollection.Add(new nqOffOn { Off = position, On = double.MaxValue });
                }
            }
            NotifyPresenter();
        }

        /// <summary>
        /// Closes the last stretch at position.
        /// </summary>
        public void AddNewInspectionOnBookmark(double position)
        {
            lock (InspectionOffOnCollection)
            {
                if (InspectionOffOnCollection.Count > 0)
                {
                    InspectionOffOnCollection[InspectionOffOnCollection.Count - 1].On = position;
                }
            }
            NotifyPresenter();
        }

        public void NewBookmarksRange()
        {
            NotifyPresenter();
        }

        /// <summary>
        /// Drops all marks; an inspection stretch still open stays open from 0.
        /// </summary>
        public void Clear()
        {
            lock (DefectBookmarks) DefectBookmarks.Clear();
            lock (ReferenceBookmarks) ReferenceBookmarks.Clear();
            lock (InspectionOffOnCollection)
            {
                bool open = InspectionOffOnCollection.Count > 0 && InspectionOffOnCollection[InspectionOffOnCollection.Count - 1].On == double.MaxValue;
                InspectionOffOnCollection.Clear();
                if (open)
                {
                    InspectionOffOnCollection.Add(new nqOffOn { Off = 0, On = double.MaxValue });
                }
            }
            m_LastDefectBookmark = double.MinValue;
            NotifyPresenter();
        }

        int IBinaryAccess.BinaryRead(IBinaryTypeIO io, BinaryReader reader, short aObjectVersion)
        {
            InspectionOffOnCollection = io.BinaryRead(reader);
            return -1;
        }

        int IBinaryAccess.BinaryWrite(IBinaryTypeIO io, BinaryWriter writer)
        {
            io.BinaryWrite(writer, InspectionOffOnCollection);
            return -1;
        }

        short IBinaryBase.Version { get => 0; set { } }

        bool IBinaryBase.IsFixedSize => false;

        int IBinaryBase.StorageSize => -1;
    }
}
