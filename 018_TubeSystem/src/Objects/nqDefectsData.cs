/*
 * Keeps a defect map on a position axis. It holds per-lane defect lists, per-track event lists,
 * and start/stop ranges for web waste, lane waste and lanes with inspection switched off. Machine
 * callbacks enter through the rmw methods, which turn 1-based lane and track numbers into array
 * indices, record the entry in the matching list, add a bookmark, remember the last entry for
 * remote readers and notify the registered presenters. Position and Maximum advance together in
 * whole steps. Each list counts local changes and contributes a mask that GetUpdateMasks combines,
 * while Clear empties everything, bumps a clear counter and keeps only each lane's current
 * disabled state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using TubeStorage.Binary;
using System.IO;
using TubeWpfControls;
using TubeWpfControls.EventDefinition;

namespace TubeSystem.Objects
{
    [DataContract]
    public partial class DefectsData : IBinaryAccess, IBinaryBase, nqIDefectsData
    {
        #region Data
        /// <summary>
        /// Thirty-two defect lists, one per lane index 0..31; the second constructor argument is
        /// the list's own index. The rmw methods reach these lists with laneNumber - 1, so lane
        /// numbers run 1..32.
        /// </summary>
        protected nqListLaneError[] _defects = new nqListLaneError[]
            {
                new nqListLaneError(InitialLaneCapacity, 0),
                new nqListLaneError(InitialLaneCapacity, 1),
                new nqListLaneError(InitialLaneCapacity, 2),
                new nqListLaneError(InitialLaneCapacity, 3),
                new nqListLaneError(InitialLaneCapacity, 4),
                new nqListLaneError(InitialLaneCapacity, 5),
                new nqListLaneError(InitialLaneCapacity, 6),
                new nqListLaneError(InitialLaneCapacity, 7),
                new nqListLaneError(InitialLaneCapacity, 8),
                new nqListLaneError(InitialLaneCapacity, 9),
                new nqListLaneError(InitialLaneCapacity, 10),
                new nqListLaneError(InitialLaneCapacity, 11),
                new nqListLaneError(InitialLaneCapacity, 12),
                new nqListLaneError(InitialLaneCapacity, 13),
                new nqListLaneError(InitialLaneCapacity, 14),
                new nqListLaneError(InitialLaneCapacity, 15),
                new nqListLaneError(InitialLaneCapacity, 16),
                new nqListLaneError(InitialLaneCapacity, 17),
                new nqListLaneError(InitialLaneCapacity, 18),
                new nqListLaneError(InitialLaneCapacity, 19),
                new nqListLaneError(InitialLaneCapacity, 20),
                new nqListLaneError(InitialLaneCapacity, 21),
                new nqListLaneError(InitialLaneCapacity, 22),
                new nqListLaneError(InitialLaneCapacity, 23),
                new nqListLaneError(InitialLaneCapacity, 24),
                new nqListLaneError(InitialLaneCapacity, 25),
                new nqListLaneError(InitialLaneCapacity, 26),
                new nqListLaneError(InitialLaneCapacity, 27),
                new nqListLaneError(InitialLaneCapacity, 28),
                new nqListLaneError(InitialLaneCapacity, 29),
                new nqListLaneError(InitialLaneCapacity, 30),
                new nqListLaneError(InitialLaneCapacity, 31),
            };

        /// <summary>
        /// Four track event lists, indices 0..3, reached by rmwAddTrackEvent with trackNumber - 1,
        /// so track numbers run 1..4.
        /// </summary>
        protected nqListLaneError[] _trackEvents = new nqListLaneError[]
            {
                new nqListLaneError(InitialTrackCapacity, 0),
                new nqListLaneError(InitialTrackCapacity, 1),
                new nqListLaneError(InitialTrackCapacity, 2),
                new nqListLaneError(InitialTrackCapacity, 3),
            };

        /// <summary>
        /// Starts with one placeholder range from 0 to double.MaxValue. AddWebWasteStartPosition
        /// reads a count of 1 as meaning only the placeholder is present, so this first entry has
        /// to stay; Clear puts a new one back after emptying the list.
        /// </summary>
        protected internal readonly List<nqWasteStartStop> _webWaste = new List<nqWasteStartStop>(InitialLaneWasteCapacity) { new nqWasteStartStop() { Start = 0, Stop = double.MaxValue } };

        /// <summary>
        /// Per-lane waste ranges. The last range in a list is open while its Stop is
        /// double.MaxValue, and the start/stop methods only change or append at the end, so ranges
        /// stay in the order they were reported.
        /// </summary>
        protected nqListLaneWaste[] _laneWaste = new nqListLaneWaste[]
            {
                new nqListLaneWaste(InitialLaneWasteCapacity, 0),
                new nqListLaneWaste(InitialLaneWasteCapacity, 1),
                new nqListLaneWaste(InitialLaneWasteCapacity, 2),
                new nqListLaneWaste(InitialLaneWasteCapacity, 3),
                new nqListLaneWaste(InitialLaneWasteCapacity, 4),
                new nqListLaneWaste(InitialLaneWasteCapacity, 5),
                new nqListLaneWaste(InitialLaneWasteCapacity, 6),
                new nqListLaneWaste(InitialLaneWasteCapacity, 7),
                new nqListLaneWaste(InitialLaneWasteCapacity, 8),
                new nqListLaneWaste(InitialLaneWasteCapacity, 9),
                new nqListLaneWaste(InitialLaneWasteCapacity, 10),
                new nqListLaneWaste(InitialLaneWasteCapacity, 11),
                new nqListLaneWaste(InitialLaneWasteCapacity, 12),
                new nqListLaneWaste(InitialLaneWasteCapacity, 13),
                new nqListLaneWaste(InitialLaneWasteCapacity, 14),
                new nqListLaneWaste(InitialLaneWasteCapacity, 15),
                new nqListLaneWaste(InitialLaneWasteCapacity, 16),
                new nqListLaneWaste(InitialLaneWasteCapacity, 17),
                new nqListLaneWaste(InitialLaneWasteCapacity, 18),
                new nqListLaneWaste(InitialLaneWasteCapacity, 19),
                new nqListLaneWaste(InitialLaneWasteCapacity, 20),
                new nqListLaneWaste(InitialLaneWasteCapacity, 21),
                new nqListLaneWaste(InitialLaneWasteCapacity, 22),
                new nqListLaneWaste(InitialLaneWasteCapacity, 23),
                new nqListLaneWaste(InitialLaneWasteCapacity, 24),
                new nqListLaneWaste(InitialLaneWasteCapacity, 25),
                new nqListLaneWaste(InitialLaneWasteCapacity, 26),
                new nqListLaneWaste(InitialLaneWasteCapacity, 27),
                new nqListLaneWaste(InitialLaneWasteCapacity, 28),
                new nqListLaneWaste(InitialLaneWasteCapacity, 29),
                new nqListLaneWaste(InitialLaneWasteCapacity, 30),
                new nqListLaneWaste(InitialLaneWasteCapacity, 31),
            };

        /// <summary>
        /// Per-lane ranges in which inspection is off, kept with the same open/closed rule as the
        /// waste lists: an open range ends in double.MaxValue. Clear keeps only whether each lane's
        /// last range is open.
        /// </summary>
        protected nqListLaneDisabled[] _laneOffOn = new nqListLaneDisabled[]
            {
                new nqListLaneDisabled(InitialLaneDisabledCapacity, 0),
                new nqListLaneDisabled(InitialLaneDisabledCapacity, 1),
                new nqListLaneDisabled(InitialLaneDisabledCapacity, 2),
                new nqListLaneDisabled(InitialLaneDisabledCapacity, 3),
                new nqListLaneDisabled(InitialLaneDisabledCapacity, 4),
                new nqListLaneDisabled(InitialLaneDisabledCapacity, 5),
                new nqListLaneDisabled(InitialLaneDisabledCapacity, 6),
                new nqListLaneDisabled(InitialLaneDisabledCapacity, 7),
                new nqListLaneDisabled(InitialLaneDisabledCapacity, 8),
                new nqListLaneDisabled(InitialLaneDisabledCapacity, 9),
                new nqListLaneDisabled(InitialLaneDisabledCapacity, 10),
                new nqListLaneDisabled(InitialLaneDisabledCapacity, 11),
                new nqListLaneDisabled(InitialLaneDisabledCapacity, 12),
                new nqListLaneDisabled(InitialLaneDisabledCapacity, 13),
                new nqListLaneDisabled(InitialLaneDisabledCapacity, 14),
                new nqListLaneDisabled(InitialLaneDisabledCapacity, 15),
                new nqListLaneDisabled(InitialLaneDisabledCapacity, 16),
                new nqListLaneDisabled(InitialLaneDisabledCapacity, 17),
                new nqListLaneDisabled(InitialLaneDisabledCapacity, 18),
                new nqListLaneDisabled(InitialLaneDisabledCapacity, 19),
                new nqListLaneDisabled(InitialLaneDisabledCapacity, 20),
                new nqListLaneDisabled(InitialLaneDisabledCapacity, 21),
                new nqListLaneDisabled(InitialLaneDisabledCapacity, 22),
                new nqListLaneDisabled(InitialLaneDisabledCapacity, 23),
                new nqListLaneDisabled(InitialLaneDisabledCapacity, 24),
                new nqListLaneDisabled(InitialLaneDisabledCapacity, 25),
                new nqListLaneDisabled(InitialLaneDisabledCapacity, 26),
                new nqListLaneDisabled(InitialLaneDisabledCapacity, 27),
                new nqListLaneDisabled(InitialLaneDisabledCapacity, 28),
                new nqListLaneDisabled(InitialLaneDisabledCapacity, 29),
                new nqListLaneDisabled(InitialLaneDisabledCapacity, 30),
                new nqListLaneDisabled(InitialLaneDisabledCapacity, 31),
            };
                
        /// <summary>
        /// Created in the constructor with this object as owner. It receives a defect bookmark for
        /// each added defect or track event and a new range on each position step, and BinaryRead
        /// replaces it.
        /// </summary>
        public nqDefectBookmarksData Bookmarks;

        /// <summary>
        /// May be null, in which case NotifyAllPresentersToUpdate does nothing.
        /// </summary>
        private nqDefectPresentersRegistrar DefectPresentersRegistrar;

        public DefectWorkflowData Workflow;

        /// <summary>
        /// Current position on the axis; Clear writes it directly and the increment methods move it
        /// together with Maximum.
        /// </summary>
        protected double mPosition;

        private bool reverseDirection;

        /// <summary>
        /// Initial capacities handed to the list constructors in the field initializers above.
        /// </summary>
        protected const int InitialLaneCapacity = 10000;
        protected const int InitialTrackCapacity = 10000;
        protected const int InitialLaneWasteCapacity = 200;
        public const int InitialLaneDisabledCapacity = 50;
        #endregion Data

        #region LastIndicesForRemote
        /// <summary>
        /// Last entry recorded for remote readers. StoreLastDefectPosition and
        /// StoreLastEventPosition write these fields, and ResetLastUsedIndicies, called from Clear,
        /// sets the numbers to -1 and the entry to null.
        /// </summary>
        public int _lastLaneNumber;
        public int _lastTrackNumber;
        public double _lastErrorPosition;
        public int _lastDefectStorageIndex;
        public int _lastEventStorageIndex;
        public LaneError _lastDefectEntry = null;
        #endregion LastIndiciesForRemote

        /// <summary>
        /// Bookmarks and Workflow both receive a reference back to this instance.
        /// </summary>
        public DefectsData(
            nqDefectPresentersRegistrar aDefectPresentersRegistrar,
            nqBookmarksPresentersRegistrar aBookmarksPresentersRegistrar
            )
        {
            DefectPresentersRegistrar = aDefectPresentersRegistrar;
            Bookmarks = new nqDefectBookmarksData(this, aBookmarksPresentersRegistrar);
            Workflow = new DefectWorkflowData(this);
        }

        #region Position
        /// <summary>
        /// The setter only assigns when the value differs, and assignment has no other effect, so
        /// setting Position never notifies presenters.
        /// </summary>
        public double Position
        {
            get
            {
                return mPosition;
            }
            set
            {
                if (value != mPosition)
                {
                    mPosition = value;
                }
            }
        }

        /// <summary>
        /// Plain properties; Clear resets both to 0 and the increment methods advance Maximum.
        /// </summary>
        public double Maximum { get; set; }
        public double Minimum { get; set; }
        #endregion Position

        #region Update Control
        /// <summary>
        /// Redraw request from outside the machine callbacks. Presenters are notified with the
        /// given action (UpdateMaximum by default), then Bookmarks starts a new range, the same
        /// pairing the rmwNextMax overloads use.
        /// </summary>
        public void ExternalUpdateAllPresenters(NotifyAction action = NotifyAction.UpdateMaximum)
        {
            NotifyAllPresentersToUpdate(action);
            Bookmarks.NewBookmarksRange();
        }

        /// <summary>
        /// Supplies the six machine totals for GetAllMachineCounters; with no handler attached
        /// those totals are reported as 0.
        /// </summary>
        public event ReadAllMachineCountersDelegate ReadAllMachineCounters;

        /// <summary>
        /// Route by which changes made in this class reach the presenters; it passes this instance
        /// so they can read the lists back.
        /// </summary>
        protected internal void NotifyAllPresentersToUpdate(NotifyAction aNotifyAction)
        {
            if (DefectPresentersRegistrar != null)
            {
                DefectPresentersRegistrar.NotifyUpdate(this, aNotifyAction);
            }
        }
        #endregion Update Control

        #region Callback from Machine/Simulation
        #region Movement
        /// <summary>
        /// Step used by the one-argument increment: one unit per call.
        /// </summary>
        long Add = 0x0000000000000001;

        /// <summary>
        /// Both values are truncated to long before adding, so fractions are dropped: a Maximum of
        /// 10.7 becomes 11, not 11.7. Presenters are only notified when invalidateVisual is true.
        /// </summary>
        public void IncrementCurrentPositionAndMaximum(bool invalidateVisual)
        {
            Maximum = (long)Maximum + Add;
            Position = (long)Position + Add;
            if (invalidateVisual)
                NotifyAllPresentersToUpdate(NotifyAction.UpdateMaximum);
        }

        /// <summary>
        /// Same as the single-step overload with a caller-chosen step; a negative increment moves
        /// both values back.
        /// </summary>
        public void IncrementCurrentPositionAndMaximum(bool invalidateVisual, long increment)
        {
            Maximum = (long)Maximum + (long)increment;
            Position = (long)Position + (long)increment;
            if (invalidateVisual)
                NotifyAllPresentersToUpdate(NotifyAction.UpdateMaximum);
        }
        #endregion Movement

        #region Add Error and Bookmark
        /// <summary>
        /// Records a defect in the lane's list at the current Position, with track -1 and no
        /// storage indices. It marks the list as locally changed and asks presenters to invalidate,
        /// after first adding a defect bookmark at the same Position.
        /// </summary>
        public LaneError AddLaneDefectOnCurrentPosition(int lane)
        {
            Bookmarks.AddNewDefectBookmark(Position);
            nqListLaneError dd = _defects[lane];
            LaneError error = new LaneError(lane, -1, Position);
            dd.Add(error);
            dd.IncrementLocalChanges();
            NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
            return error;
        }

        private void AddTrackEventOnCurrentPosition(int track)
        {
            Bookmarks.AddNewDefectBookmark(Position);
            nqListLaneError dd = _trackEvents[track];
            dd.Add(new LaneError(-1, track, Position));
            dd.IncrementLocalChanges();
            NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
        }

        /// <summary>
        /// Chooses by laneWasteState. Exactly lwsError adds a defect. Otherwise a set lwsStart flag
        /// opens lane waste at Position, or else a set lwsStop flag closes it at Position - 1, so
        /// waste stopped at 500 covers up to 499. Start wins when both flags are set. Only the
        /// defect case returns an entry; the others return null, yet a defect bookmark is added in
        /// every case.
        /// </summary>
        public LaneError AddLaneDefectOnCurrentPosition(int lane, int defectStorageIndex, nqLaneWasteState laneWasteState, int eventStorageIndex = 0)
        {
            Bookmarks.AddNewDefectBookmark(Position);
            LaneError error = null;
            if (laneWasteState == nqLaneWasteState.lwsError)
            {
                nqListLaneError dd = _defects[lane];
                error = new LaneError(lane, -1, Position, defectStorageIndex, eventStorageIndex);
                dd.Add(error);
                dd.IncrementLocalChanges();
            }
            else if (laneWasteState.HasFlag(nqLaneWasteState.lwsStart))
            {
                AddLaneWasteStartPosition(lane, Position);
            }
            else if (laneWasteState.HasFlag(nqLaneWasteState.lwsStop))
            {
                AddLaneWasteStopPosition(lane, Position - 1);
            }
            NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
            return error;
        }

        private void AddTrackEventOnCurrentPosition(int track, int eventStorageIndex, int defectStorageIndex = 0)
        {
            Bookmarks.AddNewDefectBookmark(Position);
            nqListLaneError dd = _trackEvents[track];
            dd.Add(new LaneError(-1, track, Position, defectStorageIndex, eventStorageIndex));
            dd.IncrementLocalChanges();
            NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
        }

        /// <summary>
        /// Places the defect at an explicit position rather than Position; rmwAddLaneDefect passes
        /// its repeat number here. The bookmark is added after presenters are notified.
        /// </summary>
        public LaneError AddLaneDefect(int lane, int position, int defectStorageIndex = 0, int eventStorageIndex = 0)
        {
            nqListLaneError dd = _defects[lane];
            LaneError error = new LaneError(lane, -1, position, defectStorageIndex, eventStorageIndex);
            dd.Add(error);
            dd.IncrementLocalChanges();
            NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
            Bookmarks.AddNewDefectBookmark(position);
            return error;
        }

        /// <summary>
        /// Track counterpart of AddLaneDefect, with lane -1. The parameters come as
        /// eventStorageIndex then defectStorageIndex, while the LaneError constructor takes
        /// defectStorageIndex first.
        /// </summary>
        private LaneError AddTrackEvent(int track, int position, int eventStorageIndex = 0, int defectStorageIndex = 0)
        {
            nqListLaneError dd = _trackEvents[track];
            LaneError trackEvent = new LaneError(-1, track, position, defectStorageIndex, eventStorageIndex);
            dd.Add(trackEvent);
            dd.IncrementLocalChanges();
            NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
            Bookmarks.AddNewDefectBookmark(position);
            return trackEvent;
        }

        /// <summary>
        /// Runs under WasteOffOnBookmarksLock, which the lane waste methods share; presenters are
        /// notified after the lock is released.
        /// </summary>
        public void AddWebWasteStartPosition(double startPosition)
        {
            lock (WasteOffOnBookmarksLock)
            {
                nqWasteStartStop wss = _webWaste[_webWaste.Count - 1];
                // A start past the stop of the last range, or the first start after the placeholder
                // the list starts with, opens a new open-ended range. A range still open stays
                // open; a closed range that reaches the new start is cut to end one step before
                // it, so a start of 120 on a range that stops at 130 gives Stop = 119.
                if (startPosition > wss.Stop || _webWaste.Count == 1)
                    _webWaste.Add(new nqWasteStartStop() { Start = startPosition, Stop = double.MaxValue });
                else if (wss.Stop != double.MaxValue)
                    wss.Stop = startPosition - 1;
            }
            NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
        }

        /// <summary>
        /// Sets the Stop of the last range whether it is open or already closed. With only the
        /// placeholder present, it is the placeholder's Stop that is set.
        /// </summary>
        public void AddWebWasteStopPosition(double stopPosition)
        {
            _webWaste[_webWaste.Count - 1].Stop = stopPosition;
            NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
        }

        /// <summary>
        /// An empty list or a start past the last Stop appends an open range. Otherwise a closed
        /// last range is cut to end at startPosition - 1, and an open one is left as is. With a
        /// last range of 50..80, a start at 90 appends 90..MaxValue, while a start at 70 turns the
        /// range into 50..69. The change counter is bumped on every call.
        /// </summary>
        private void AddLaneWasteStartPosition(int lane, double startPosition)
        {
            lock (WasteOffOnBookmarksLock)
            {
                nqListLaneWaste startStopList = _laneWaste[lane];
                if (startStopList.Count > 0)
                {
                    nqWasteStartStop wss = startStopList[startStopList.Count - 1];
                    if (startPosition > wss.Stop)
                    {
                        startStopList.Add(new nqWasteStartStop() { Start = startPosition, Stop = double.MaxValue });
                    }
                    else
                    {
                        if (wss.Stop != double.MaxValue)
                            wss.Stop = startPosition - 1;
                    }
                }
                else
                {
                    startStopList.Add(new nqWasteStartStop() { Start = startPosition, Stop = double.MaxValue });
                }
                startStopList.IncrementLocalChanges();
            }
            NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
        }

        /// <summary>
        /// Closes the lane's last range only if it is still open; an empty list or an already
        /// closed range is left alone and not counted as a change. A Start of double.MinValue is
        /// moved to 0 when the range closes.
        /// </summary>
        private void AddLaneWasteStopPosition(int lane, double stopPosition)
        {
            lock (WasteOffOnBookmarksLock)
            {
                nqListLaneWaste startStopList = _laneWaste[lane];
                if (startStopList.Count > 0)
                {
                    nqWasteStartStop wss = startStopList[startStopList.Count - 1];
                    if (wss.Stop == double.MaxValue)
                    {
                        wss.Stop = stopPosition;

                        if (wss.Start == double.MinValue)
                            wss.Start = 0.0;

                        startStopList.IncrementLocalChanges();
                    }
                }
            }
            NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
        }

        /// <summary>
        /// Same rules as AddLaneWasteStartPosition, applied to the inspection-off ranges under
        /// LaneDisabledOffOnBookmarksLock.
        /// </summary>
        private void AddLaneInspectionOffPosition(int lane, double inspectionOffPosition)
        {
            lock (LaneDisabledOffOnBookmarksLock)
            {
                nqListLaneDisabled startStopList = _laneOffOn[lane];
                if (startStopList.Count > 0)
                {
                    nqLaneDisabledStartStop wss = startStopList[startStopList.Count - 1];
                    if (inspectionOffPosition > wss.Stop)
                    {
                        startStopList.Add(new nqLaneDisabledStartStop() { Start = inspectionOffPosition, Stop = double.MaxValue });
                    }
                    else
                    {
                        if (wss.Stop != double.MaxValue)
                            wss.Stop = inspectionOffPosition - 1;
                    }
                }
                else
                {
                    startStopList.Add(new nqLaneDisabledStartStop() { Start = inspectionOffPosition, Stop = double.MaxValue });
                }
                startStopList.IncrementLocalChanges();
            }
            NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
        }

        /// <summary>
        /// Closes the open inspection-off range at the given position.
        /// rmwAddLaneInspectionEnabledBookmarkOnCurrentPosition passes mPosition - 1, so inspection
        /// re-enabled at 300 ends the range at 299.
        /// </summary>
        private void AddLaneInspectionOnPosition(int lane, double inspectionOnPosition)
        {
            lock (LaneDisabledOffOnBookmarksLock)
            {
                nqListLaneDisabled startStopList = _laneOffOn[lane];
                if (startStopList.Count > 0)
                {
                    nqLaneDisabledStartStop wss = startStopList[startStopList.Count - 1];
                    if (wss.Stop == double.MaxValue)
                    {
                        wss.Stop = inspectionOnPosition;

                        if (wss.Start == double.MinValue)
                            wss.Start = 0.0;

                        startStopList.IncrementLocalChanges();
                    }
                }
            }
            NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
        }

        #region Unused test data
        private static nqListLaneError CreateTestLaneErrorsList(int startIndex, int count, int initialCapacity, int track, int remoteUpdateBit)
        {
            nqListLaneError list = new nqListLaneError(initialCapacity, remoteUpdateBit);
            for (int i = startIndex; i < startIndex + count; i++)
            {
                list.Add(new LaneError(-1, track, i, (track + 1) * 1000 + i, (track + 1) * 2000 + i));
            }
            return list;
        }
        #endregion
        #endregion Add Error and Bookmark

        #region LastIndices
        /// <summary>
        /// Called from Clear; -1 marks that nothing has been recorded yet for each number.
        /// </summary>
        private void ResetLastUsedIndicies()
        {
            _lastLaneNumber = -1;
            _lastTrackNumber = -1;
            _lastErrorPosition = -1;
            _lastDefectStorageIndex = -1;
            _lastEventStorageIndex = -1;
            _lastDefectEntry = null;
        }

        /// <summary>
        /// Writes only the lane-side fields plus the shared entry and position; the track number
        /// and event index keep their earlier values.
        /// </summary>
        public void StoreLastDefectPosition(LaneError defect, double defectPosition, int laneNumber, int defectStorageIndex)
        {
            _lastDefectEntry = defect;
            _lastErrorPosition = defectPosition;
            _lastLaneNumber = laneNumber;
            _lastDefectStorageIndex = defectStorageIndex;
        }

        /// <summary>
        /// Track counterpart of StoreLastDefectPosition. The entry and position fields are shared
        /// with it, so they hold whichever of the two ran last.
        /// </summary>
        public void StoreLastEventPosition(LaneError defect, double eventPosition, int trackNumber, int eventStorageIndex)
        {
            _lastDefectEntry = defect;
            _lastErrorPosition = eventPosition;
            _lastTrackNumber = trackNumber;
            _lastEventStorageIndex = eventStorageIndex;
        }
        #endregion LastIndices
        #endregion Callback from Machine/Simulation

        #region NextMax
        /// <summary>
        /// Counts rmwNextMax calls, wrapping back to 0 after 5.
        /// </summary>
        int nextMaxCounter;

        /// <summary>
        /// Presenters get an UpdateMaximum only on calls where the counter is 0, and only if
        /// isActivated and invalidateVisual are both true. Of calls 1 to 10, only calls 1 and 6 can
        /// redraw. Bookmarks starts a new range on every call.
        /// </summary>
        public void rmwNextMax(bool invalidateVisual)
        {
            IncrementCurrentPositionAndMaximum(isActivated && nextMaxCounter == 0 && invalidateVisual);

            Bookmarks.NewBookmarksRange();
            nextMaxCounter++;

            if (nextMaxCounter == 5)
            {
                nextMaxCounter = 0;
            }
        }

        /// <summary>
        /// Takes a caller-chosen step and bypasses the five-call counter and isActivated, so
        /// invalidateVisual alone decides the redraw.
        /// </summary>
        public void rmwNextMax(bool invalidateVisual, long increment)
        {
            IncrementCurrentPositionAndMaximum(invalidateVisual, increment);
            Bookmarks.NewBookmarksRange();
        }

        /// <summary>
        /// Adds a reference bookmark at the current position.
        /// </summary>
        public void rmwAddReferenceOnCurrentPosition(int laneNumber)
        {
            Bookmarks.AddNewReferenceBookmark(mPosition);
        }

        /// <summary>
        /// The rmw methods take 1-based lane numbers, so laneNumber 1 is index 0. The last defect
        /// is stored with storage index -1.
        /// </summary>
        public void rmwAddLaneDefectOnCurrentPosition(int laneNumber)
        {
            LaneError defect = AddLaneDefectOnCurrentPosition(laneNumber - 1);
            StoreLastDefectPosition(defect, mPosition, laneNumber - 1, -1);
        }

        /// <summary>
        /// Stores defectStorageIndex as the last index. When laneWasteState is not lwsError, the
        /// stored entry is the null returned for waste changes.
        /// </summary>
        public void rmwAddLaneDefectOnCurrentPosition(int laneNumber, int defectStorageIndex, nqLaneWasteState laneWasteState, int eventStorageIndex = 0)
        {
            LaneError defect = AddLaneDefectOnCurrentPosition(laneNumber - 1, defectStorageIndex, laneWasteState, eventStorageIndex);
            StoreLastDefectPosition(defect, mPosition, laneNumber - 1, defectStorageIndex);
        }

        /// <summary>
        /// repeatNumber serves as the defect's position, both for the list entry and for the stored
        /// last position.
        /// </summary>
        public void rmwAddLaneDefect(int laneNumber, int repeatNumber, int defectStorageIndex = 0, int eventStorageIndex = 0)
        {
            LaneError defect = AddLaneDefect(laneNumber - 1, repeatNumber, defectStorageIndex, eventStorageIndex);
            StoreLastDefectPosition(defect, repeatNumber, laneNumber - 1, -1);
        }

        /// <summary>
        /// Inspection goes off at the current position for the 1-based laneNumber.
        /// </summary>
        public void rmwAddLaneInspectionDisabledBookmarkOnCurrentPosition(int laneNumber)
        {
            AddLaneInspectionOffPosition(laneNumber - 1, mPosition);
        }

        public void rmwAddLaneInspectionEnabledBookmarkOnCurrentPosition(int laneNumber)
        {
            AddLaneInspectionOnPosition(laneNumber - 1, mPosition - 1);
        }

        /// <summary>
        /// trackNumber is 1-based (1..4), and repeatNumber is the event's position.
        /// </summary>
        public void rmwAddTrackEvent(int trackNumber, int repeatNumber, int eventStorageIndex = 0, int defectStorageIndex = 0)
        {
            LaneError trackEvent = AddTrackEvent(trackNumber - 1, repeatNumber, eventStorageIndex, defectStorageIndex);
            StoreLastEventPosition(trackEvent, repeatNumber, trackNumber - 1, -1);
        }
        #endregion Next Max

        #region ClearControl
        /// <summary>
        /// The counter is bumped first, with Interlocked, so a reader polling GetAllMachineCounters
        /// can tell a reset happened. Background work is paused before any list is emptied and
        /// resumed only after every list, position, bookmark and last index has been reset.
        /// </summary>
        public virtual void Clear()
        {
            Interlocked.Increment(ref ClearCounter);

            NotifyAllPresentersToUpdate(NotifyAction.PauseBackgroundWorker);

            foreach (nqListLaneError ll in _defects)
            {
                ll.Clear();
                ll.ResetLocalChanges();
            }
            foreach (nqListLaneError ll in _trackEvents)
            {
                ll.Clear();
                ll.ResetLocalChanges();
            }
            foreach (nqListLaneWaste ll in _laneWaste)
            {
                ll.Clear();
                ll.ResetLocalChanges();
            }
            // NOTE: Use the initial state!
            foreach (nqListLaneDisabled ll in _laneOffOn)
            {
                // A lane whose last range is still open restarts as one open range from 0, so
                // [10..20],[40..Max] becomes [0..Max]. A lane with no ranges, or with a closed
                // last range, ends up empty.
                bool initOffState = true;
                // save the inital state
                if (ll.Count == 0)
                    initOffState = false;
                else if (ll[ll.Count - 1].Stop != double.MaxValue)
                    initOffState = false;
                else
                    initOffState = true;
                // restore the initial state
                ll.Clear();
                ll.ResetLocalChanges();
                if (initOffState)
                {
                    ll.Add(new nqLaneDisabledStartStop() { Start = 0, Stop = double.MaxValue });
                    ll.IncrementLocalChanges();
                }
            }

            _webWaste.Clear();
            // After a clear the placeholder starts at double.MinValue rather than the
            // initializer's 0; AddWebWasteStartPosition only checks Count == 1, so it treats both
            // the same.
            _webWaste.Add(new nqWasteStartStop() { Start = double.MinValue, Stop = double.MaxValue });

            // Position, Minimum and Maximum all return to 0, the value the increment methods count
            // up from.
            mPosition = 0;
            Minimum = Maximum = 0;
            Bookmarks.Clear();
            CustomBookmarks.Clear();
            ResetLastUsedIndicies();
            NotifyAllPresentersToUpdate(NotifyAction.ResumeBackgroundWorker);
        }
        #endregion ClearControl

        #region Binary Read / Write
        /// <summary>
        /// Reads the same three items in the same order BinaryWrite writes them: lane off/on lists,
        /// lane waste lists, then bookmarks. Defects, track events and web waste are not in this
        /// stream and keep whatever they hold. It returns -1 as the storage size.
        /// </summary>
        int IBinaryAccess.BinaryRead(IBinaryTypeIO io, BinaryReader reader, short aObjectVersion)
        {
            _laneOffOn = io.BinaryRead(reader);
            _laneWaste = io.BinaryRead(reader);
            Bookmarks = io.BinaryRead(reader);
            return _fixedStorageSize;
        }

        /// <summary>
        /// The order must match BinaryRead; changing it on one side alone breaks reading of stored
        /// data.
        /// </summary>
        int IBinaryAccess.BinaryWrite(IBinaryTypeIO io, BinaryWriter writer)
        {
            io.BinaryWrite(writer, _laneOffOn);
            io.BinaryWrite(writer, _laneWaste);
            io.BinaryWrite(writer, Bookmarks);
            return _fixedStorageSize;
        }


        /// <summary>
        /// Always 0, and assignments are discarded.
        /// </summary>
        short IBinaryBase.Version
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        /// <summary>
        /// Variable size, matching the -1 that StorageSize reports.
        /// </summary>
        bool IBinaryBase.IsFixedSize
        {
            get { return false; }
        }

        int IBinaryBase.StorageSize
        {
            get { return _fixedStorageSize; }
        }
        #endregion Binary Read / Write

        #region Lists
        /// <summary>
        /// These accessors return the live arrays, so callers work on the same lists this class
        /// locks and counts.
        /// </summary>
        public virtual nqListLaneDisabled[] LaneOffOn
        {
            get { return _laneOffOn; }
        }

        public virtual nqListLaneError[] Defects
        {
            get { return _defects; }
        }

        public virtual nqListLaneError[] TrackEvents
        {
            get { return _trackEvents; }
        }

        public virtual nqListLaneWaste[] LaneWaste
        {
            get { return _laneWaste; }
        }

        /// <summary>
        /// Web waste ranges; the first is the placeholder the list starts with, not web waste.
        /// </summary>
        public virtual List<nqWasteStartStop> WebWaste
        {
            get { return _webWaste; }
        }
        #endregion Lists

        #region Counters and Masks
        /// <summary>
        /// Starts true; while it is false, the single-step rmwNextMax never asks presenters to
        /// redraw.
        /// </summary>
        private bool isActivated = true;

        /// <summary>
        /// Incremented with Interlocked in Clear and reported by GetAllMachineCounters, so its
        /// value changes with each clear.
        /// </summary>
        private int ClearCounter = 0;

        public object defectBookmarksLock = new object();
        public object referenceBookmarksLock = new object();
        /// <summary>
        /// WasteOffOnBookmarksLock guards the waste ranges and LaneDisabledOffOnBookmarksLock the
        /// inspection-off ranges. They are public, so outside code reading those lists can take the
        /// same lock.
        /// </summary>
        public object WasteOffOnBookmarksLock = new object();
        public object LaneDisabledOffOnBookmarksLock = new object();

        /// <summary>
        /// -1 is returned by BinaryRead, BinaryWrite and StorageSize alike.
        /// </summary>
        int _fixedStorageSize = -1; // do not use fixed size

        /// <summary>
        /// The six totals come from the ReadAllMachineCounters handler when one is attached and are
        /// 0 otherwise. Position and the clear counter are always taken from this object.
        /// </summary>
        public virtual void GetAllMachineCounters(out int aClearCounter, out double aPosition, out int aRepeatCounterTotal, out int aLabelCounterTotal, out int aGoodLabelCounterTotal, out int aDefectiveLabelCounterTotal, out int aGoodRepeatCounterTotal, out int aDefectiveRepeatCounterTotal)
        {
            if (ReadAllMachineCounters != null)
            {
                ReadAllMachineCounters(out aRepeatCounterTotal, out aLabelCounterTotal, out aGoodLabelCounterTotal, out aDefectiveLabelCounterTotal, out aGoodRepeatCounterTotal, out aDefectiveRepeatCounterTotal);
            }
            else
            {
                aRepeatCounterTotal = 0;
                aLabelCounterTotal = 0;
                aGoodLabelCounterTotal = 0;
                aDefectiveLabelCounterTotal = 0;
                aGoodRepeatCounterTotal = 0;
                aDefectiveRepeatCounterTotal = 0;
            }
            aPosition = Position;
            aClearCounter = ClearCounter;
        }

        /// <summary>
        /// Each mask ORs GetRemoteMask of every list in one group into a long. A zero mask means no
        /// list in that group returned a bit.
        /// </summary>
        public virtual void GetUpdateMasks(out long aDefectsUpdateMask, out long aTrackEventsUpdateMask, out long aLaneWasteUpdateMask, out long aLaneOffOnUpdateMask)
        {
            aDefectsUpdateMask = 0;
            for (int i = 0; i < _defects.Length; i++)
            {
                aDefectsUpdateMask |= _defects[i].GetRemoteMask();
            }

            aTrackEventsUpdateMask = 0;
            for (int i = 0; i < _trackEvents.Length; i++)
            {
                aTrackEventsUpdateMask |= _trackEvents[i].GetRemoteMask();
            }

            aLaneWasteUpdateMask = 0;
            for (int i = 0; i < _laneWaste.Length; i++)
            {
                aLaneWasteUpdateMask |= _laneWaste[i].GetRemoteMask();
            }

            aLaneOffOnUpdateMask = 0;
            for (int i = 0; i < _laneOffOn.Length; i++)
            {
                aLaneOffOnUpdateMask |= _laneOffOn[i].GetRemoteMask();
            }
        }

        protected string MessageString;

        public void SetMessage(string message)
        {
            MessageString = message;
        }

        protected int _intValue;
        public int IntValue
        {
            get { return _intValue; }
            set { _intValue = value; }
        }

        protected List<double> _doubles = new List<double>();
        public virtual List<double> ListDoubles
        {
            get { return _doubles; }
        }
        public int ListDoubles_Count2
        {
            get { return _doubles.Count; }
        }
        /// <summary>
        /// A single list kept apart from the per-lane _laneOffOn arrays; the Count2 properties
        /// report the current counts of these two lists.
        /// </summary>
        protected nqListLaneDisabled _laneDisabled = new nqListLaneDisabled();
        public virtual nqListLaneDisabled LaneDisabled
        {
            get { return _laneDisabled; }
        }
        public int LaneDisabled_Count2
        {
            get { return _laneDisabled.Count; }
        }
        #endregion Counters and Masks
    }
}
