/*
 * Holds bookmark positions in three lists, each guarded by its own lock: defect positions in
 * RedCollection, reference positions in BlueCollection, and inspection off/on stretches in
 * InspectionOffOnCollection. Each accepted add, Clear, NewBookmarksRange and each change of
 * ReverseDirection then calls NotifyUpdate on every registered presenter and passes it the current
 * direction flag. Presenters are added and removed under a separate lock. Only the off/on list is
 * read and written through the binary interfaces; the red and blue lists are not.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using TubeStorage.Binary;
using TubeSystem;
using TubeWpfControls.EventDefinition;
using nqOffOn = TubeSystem.Objects.nqOffOn;

namespace TubeWpfControls
{
    public class nqDefectBookmarksProviderData : IBinaryAccess, IBinaryBase
    {
        private IWpfRollMapControlState controlState;
        public IWpfRollMapControlState ControlState { get { return controlState; } }
        public void SetControlState(IWpfRollMapControlState state)
        {
            controlState = state;
        }

        private object presentersLock;
        /// <summary>
        /// The three data locks are public, so code outside this class can hold the same lock that
        /// the writers here take while it reads a list.
        /// </summary>
        public object defectBookmarksLock, referenceBookmarksLock, offOnBookmarksLock;

        private List<nqIDefectBookmarksPresenter> presenters;
        private bool reverseDirection;
        private double lastBookmarkPosition;

        protected internal readonly List<double> RedCollection;
        protected internal readonly List<double> BlueCollection;
        protected internal nqListOffOn InspectionOffOnCollection;


        #region constructor


        public nqDefectBookmarksProviderData()
        {
            presentersLock = new object();
            defectBookmarksLock = new object();
            referenceBookmarksLock = new object();
            offOnBookmarksLock = new object();

            presenters = new List<nqIDefectBookmarksPresenter>();
            // Starting at double.MinValue lets the first defect position pass the duplicate check
            // in AddNewDefectBookmark.
            lastBookmarkPosition = double.MinValue;

            RedCollection = new List<double>(20000);
            BlueCollection = new List<double>(200);
            InspectionOffOnCollection = new nqListOffOn(200);
            // The list starts with one stretch from 0 whose On is double.MaxValue, and that value
            // marks the last stretch as open, which Clear tests for.
            InspectionOffOnCollection.Add(new nqOffOn { Off = 0, On = double.MaxValue });
            _fixedStorageSize = -1;
        }



        #endregion


        protected internal void RegisterPresenter(nqIDefectBookmarksPresenter presenter)
        {
            lock (presentersLock)
            {
                if (!presenters.Contains(presenter))
                {
                    presenters.Add(presenter);
                }
            }
        }

        protected internal void UnregisterPresenter(nqIDefectBookmarksPresenter presenter)
        {
            lock (presentersLock)
            {
                if (presenters.Contains(presenter))
                {
                    presenters.Remove(presenter);
                }
            }
        }

        protected internal void NotifyAllPresentersToUpdate()
        {
            // Presenters are called while presentersLock is held, so RegisterPresenter and
            // UnregisterPresenter on other threads wait until every call has returned; calling
            // either of them from inside NotifyUpdate changes the list during the foreach, which
            // throws.
            lock (presentersLock)
            {
                foreach (nqIDefectBookmarksPresenter presenter in presenters)
                {
                    presenter.NotifyUpdate(reverseDirection);
               }
            }
        }

        protected internal bool ReverseDirection
        {
            get
            {
                return reverseDirection;
            }

            set
            {
                // Setting the current value again does nothing; only a real change notifies the
                // presenters.
                if (value != reverseDirection)
                {
                    reverseDirection = value;

                    NotifyAllPresentersToUpdate();
                }
            }
        }

        public void AddNewDefectBookmark(double defectBookmarkPosition)
        {
            // Only a repeat of the previous accepted position is skipped, and it sends no
            // notification: 5, 5 adds one entry, but 5, 7, 5 adds three.
            if (lastBookmarkPosition != defectBookmarkPosition)
            {
                lock (defectBookmarksLock)
                {
                    RedCollection.Add(defectBookmarkPosition);
                }

                lastBookmarkPosition = defectBookmarkPosition;

                NotifyAllPresentersToUpdate();
            }
        }
        public void AddNewReferenceBookmark(double referenceBookmarkPosition)
        {
            lock (referenceBookmarksLock)
            {
                BlueCollection.Add(referenceBookmarkPosition);
            }

            NotifyAllPresentersToUpdate();
        }
        public void AddNewInspectionOffBookmark(double offBookmarkPosition)
        {
            lock (offOnBookmarksLock)
            {

                if (InspectionOffOnCollection.Count > 0)
                {
                    nqOffOn last = InspectionOffOnCollection[InspectionOffOnCollection.Count - 1];

                    // Example: with last {Off 0, On 100}, an off at 500 adds {Off 500, On
                    // MaxValue}; with last still open {Off 0, On MaxValue}, an off at 500 instead
                    // sets that stored stretch's On to 499.
                    if(offBookmarkPosition > last.On)
                    {
                        InspectionOffOnCollection.Add(new nqOffOn { Off = offBookmarkPosition, On = double.MaxValue });
                    } else
                    {
                        last.On = offBookmarkPosition - 1;                        
                    }
                }
                else
                {
                    // With an empty list, as after a Clear that found the last stretch closed, the
                    // off position starts a new open stretch.
                    InspectionOffOnCollection.Add(new nqOffOn { Off = offBookmarkPosition, On = double.MaxValue });
                }
            }

            NotifyAllPresentersToUpdate();
        }
        public void AddNewInspectionOnBookmark(double onBookmarkPosition)
        {
            // Closes the last stretch at this position, under offOnBookmarksLock. With no stretch
            // in the list there is nothing to close.
            lock (offOnBookmarksLock)
            {
                if (InspectionOffOnCollection.Count > 0)
                    InspectionOffOnCollection[InspectionOffOnCollection.Count - 1].On = onBookmarkPosition;
            }

            NotifyAllPresentersToUpdate();
        }
        /// <summary>
        /// Changes no data and only makes the presenters update.
        /// </summary>
        public void NewBookmarksRange()
        {
            NotifyAllPresentersToUpdate();
        }

        public void Clear()
        {
            lock (defectBookmarksLock)
            {
                RedCollection.Clear();
            }
            lock (referenceBookmarksLock)
            {
                BlueCollection.Clear();
            }
            lock (offOnBookmarksLock)
            {
                // The list is rebuilt as the single stretch {0, MaxValue} only when the last
                // stretch was still open; if the list is empty or the last stretch is closed, such
                // as {300, 400}, the list is left empty.
                bool anyToClear = true;
              
                if (InspectionOffOnCollection.Count == 0)
                    anyToClear = false;
                else if (InspectionOffOnCollection[InspectionOffOnCollection.Count - 1].On != double.MaxValue)
                    anyToClear = false;

                InspectionOffOnCollection.Clear();

                if (anyToClear)
                    InspectionOffOnCollection.Add(new nqOffOn { Off = 0, On = double.MaxValue });
            }

            NotifyAllPresentersToUpdate();
        }

        #region IBinary Members

        int IBinaryAccess.BinaryRead(IBinaryTypeIO io, BinaryReader reader, short aObjectVersion)
        {
            // Replaces the whole off/on list with what io reads; the version argument is ignored,
            // and the red and blue lists keep their contents.
            InspectionOffOnCollection = (nqListOffOn)io.BinaryRead(reader);
            return _fixedStorageSize;
        }

        int IBinaryAccess.BinaryWrite(IBinaryTypeIO io, BinaryWriter writer)
        {
            io.BinaryWrite(writer, InspectionOffOnCollection);
            return _fixedStorageSize;
        }

        #endregion
        #region IBinaryBase Members
        short IBinaryBase.Version
        {
            get
            {
                // The version is always 0, and the setter discards its value.
                return (short)0;
            }
            set
            {
            }
        }

        bool IBinaryBase.IsFixedSize
        {
            get
            {
                return false;
            }
        }

        int IBinaryBase.StorageSize
        {
            get
            {
                // _fixedStorageSize is assigned only in the constructor, where it is set to -1, so
                // StorageSize and both binary methods report -1.
                return (int)_fixedStorageSize;
            }
        }

        int _fixedStorageSize;
        #endregion
    }
}
