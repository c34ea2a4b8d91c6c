/*
 * Keeps an operator's edits on top of a parent defect store: waste zones that span every lane,
 * ignore zones bounded by position and lane range, per-lane select and disable flags, and a
 * per-lane list of accepted defects. Methods that change the waste and ignore collections do so
 * under their own lock objects. They then ask Parent to invalidate its presenters and call the
 * local bookmarks notifier. Mouse editing runs in a set order: a zone is added or selected, its
 * edge flags say which side is grabbed, and a MoveSelected method shifts that edge and sets
 * IsMouseMoved. Settling moves LaneError entries between Parent.Defects and AcceptedDefects for
 * the same lane.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TubeWpfControls;

namespace TubeSystem.Objects
{
    public partial class DefectWorkflowData
    {
        /// <summary>
        /// Defect store this workflow edits. It supplies the per-lane Defects lists and the
        /// presenter notification used after each change, and it is set once in the constructor.
        /// </summary>
        public readonly DefectsData Parent;

        /// <summary>
        /// Starting capacity for each lane's accepted-defect list.
        /// </summary>
        protected const int InitialLaneCapacity = 10000;

        /// <summary>
        /// Add, remove, replace, set and clear take this lock around UserWasteZoneCollection. The
        /// query and move methods below read the collection and change zone fields without taking
        /// it.
        /// </summary>
        public object userWasteLock = new object();
        /// <summary>
        /// Plays the same role for UserIgnoreZoneCollection.
        /// </summary>
        public object userIgnoreLock = new object();

        /// <summary>
        /// Waste zones apply to every lane, so each one carries only a start and stop position. The
        /// capacity of 200 is a starting size, not a limit.
        /// </summary>
        public readonly List<nqUserWasteZone> UserWasteZoneCollection = new List<nqUserWasteZone>(200);
        /// <summary>
        /// Ignore zones carry a lane range in addition to the position range.
        /// </summary>
        public readonly List<nqUserIgnoreZone> UserIgnoreZoneCollection = new List<nqUserIgnoreZone>(200);

        /// <summary>
        /// One flag set per lane, indexed by lane number, 32 lanes in all. Each entry starts at 0,
        /// and the selected and disabled bits are set and cleared independently.
        /// </summary>
        public readonly nqLaneState[] UserLaneState = new nqLaneState[32];

        /// <summary>
        /// Accepted defects per lane, 32 lists lining up with UserLaneState. Each list is built
        /// with InitialLaneCapacity and its own array position as the second argument. The settle
        /// methods move entries between these lists and Parent.Defects.
        /// </summary>
        protected nqListLaneError[] _acceptedDefects = new nqListLaneError[32]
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

        public DefectWorkflowData(DefectsData aParent)
            
        {
            Parent = aParent;
        }

        /// <summary>
        /// Returns the array itself, so any change a caller makes to a lane's list is seen by the
        /// settle methods here.
        /// </summary>
        public nqListLaneError[] AcceptedDefects
        {
            get { return _acceptedDefects; }
        }


        /// <summary>
        /// Has an empty body. The zone and lane mutators call it right after
        /// Parent.NotifyAllPresentersToUpdate.
        /// </summary>
        private void NotifyAllBookmarksPresentersToUpdate()
        {
        }


        #region Waste on all Lanes is equal -------------------------------------

        /// <summary>
        /// Adds a waste zone from startPosition to stopPosition and returns it. Positions are
        /// stored as given, with no merge against overlapping zones. Merging is done through
        /// CheckWasteZoneUnion, UnionWasteZone and ReplaceUserWasteZones.
        /// </summary>
        public nqUserWasteZone AddUserWasteZone(double startPosition, double stopPosition, bool IsSelected = false)
        {
            nqUserWasteZone newUserWasteZone = null;

            lock (userWasteLock)
            {
                // A new selected zone becomes the only selected one, because every existing zone
                // is unselected first.
                if (IsSelected == true)
                {
                    int zoneCount = UserWasteZoneCollection.Count;
                    for (int zoneIndex = 0; zoneIndex < zoneCount; zoneIndex++)
                    {
                        nqUserWasteZone zone = UserWasteZoneCollection[zoneIndex];
                        if (zone != null)
                        {
                            zone.Unselect();
                        }
                    }
                }

                newUserWasteZone = new nqUserWasteZone(startPosition, stopPosition) { IsSelected = IsSelected };
                UserWasteZoneCollection.Add(newUserWasteZone);
            }

            // Notification runs after the lock has been released.
            Parent.NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
            NotifyAllBookmarksPresentersToUpdate();

            return newUserWasteZone;

        }

        /// <summary>
        /// Removes every entry that compares equal to zone, so a zone added twice goes in one call.
        /// If the zone is absent the list is unchanged, but presenters are still notified.
        /// </summary>
        public void RemoveUserWasteZone(nqWasteStartStop zone)
        {
            lock (userWasteLock)
            {
                UserWasteZoneCollection.RemoveAll((t) => (zone == t));
            }

            Parent.NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
            NotifyAllBookmarksPresentersToUpdate();
        }

        /// <summary>
        /// Together with CheckWasteZoneUnion and UnionWasteZone, this swaps the overlapping zones
        /// in unionWasteZones for one zone covering the widened range. unionWasteZones must not be
        /// null, because RemoveAll calls Contains on it.
        /// </summary>
        public void ReplaceUserWasteZones(double startPosition, double stopPosition, List<nqWasteStartStop> unionWasteZones, bool IsSelected = false)
        {
            lock (userWasteLock)
            {
                UserWasteZoneCollection.RemoveAll((t) => (unionWasteZones.Contains(t)));

                // Clears IsSelected directly, instead of calling Unselect as AddUserWasteZone
                // does.
                if (IsSelected == true)
                {
                    int zoneCount = UserWasteZoneCollection.Count;
                    for (int zoneIndex = 0; zoneIndex < zoneCount; zoneIndex++)
                    {
                        nqUserWasteZone zone = UserWasteZoneCollection[zoneIndex];
                        if (zone != null)
                        {
                            zone.IsSelected = false;
                        }
                    }
                }

                UserWasteZoneCollection.Add(new nqUserWasteZone(startPosition, stopPosition) { IsSelected = IsSelected });
            }

            Parent.NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
            NotifyAllBookmarksPresentersToUpdate();
        }

        /// <summary>
        /// Replaces the contents with the entries of userWasteZones. The list object itself is not
        /// kept, so later changes to it do not reach this collection. A null argument makes
        /// AddRange throw after Clear has already emptied the collection.
        /// </summary>
        public void SetUserWasteZones(List<nqUserWasteZone> userWasteZones)
        {
            lock (userWasteLock)
            {
                UserWasteZoneCollection.Clear();
                UserWasteZoneCollection.AddRange(userWasteZones);
            }

            Parent.NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
            NotifyAllBookmarksPresentersToUpdate();
        }

        /// <summary>
        /// Calls Unselect on every non-null zone. Presenters are notified even when nothing was
        /// selected.
        /// </summary>
        public void UnselectUserWasteZones()
        {
            lock (userWasteLock)
            {
                int zoneCount = UserWasteZoneCollection.Count;
                for (int zoneIndex = 0; zoneIndex < zoneCount; zoneIndex++)
                {
                    nqUserWasteZone zone = UserWasteZoneCollection[zoneIndex];
                    if (zone != null)
                    {
                        zone.Unselect();
                    }
                }
            }

            Parent.NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
            NotifyAllBookmarksPresentersToUpdate();
        }

        /// <summary>
        /// Works in two passes: selected zones are gathered first, then removed with RemoveAll.
        /// This keeps the list unchanged while the index loop runs over it.
        /// </summary>
        public void RemoveSelectedtUserWasteZones()
        {
            lock (userWasteLock)
            {
                int zoneCount = UserWasteZoneCollection.Count;
                List<nqUserWasteZone> toRemove = new List<nqUserWasteZone>(10);

                for (int zoneIndex = 0; zoneIndex < zoneCount; zoneIndex++)
                {
                    nqUserWasteZone zone = UserWasteZoneCollection[zoneIndex];
                    if (zone != null)
                    {
                        if (zone.IsSelected == true)
                        {
                            toRemove.Add(zone);
                        }
                    }
                }

                UserWasteZoneCollection.RemoveAll((t) => (toRemove.Contains(t)));
            }

            Parent.NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
            NotifyAllBookmarksPresentersToUpdate();
        }

        public void ClearAllUserWasteZones()
        {
            lock (userWasteLock)
            {
                UserWasteZoneCollection.Clear();
            }

            Parent.NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
            NotifyAllBookmarksPresentersToUpdate();
        }

        /// <summary>
        /// Returns true at the first zone with IsSelected set. An empty collection gives false.
        /// </summary>
        public bool HasSelectedUserWasteZones()
        {
            if (UserWasteZoneCollection == null)
            {
                return false;
            }

            if (UserWasteZoneCollection.Count <= 0)
            {
                return false;
            }

            int zoneCount = UserWasteZoneCollection.Count;
            for (int zoneIndex = 0; zoneIndex < zoneCount; zoneIndex++)
            {
                nqUserWasteZone zone = UserWasteZoneCollection[zoneIndex];
                if (zone != null)
                {
                    if (zone.IsSelected == true)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first zone that is selected and has its left or right edge grabbed. A
        /// selected zone with neither edge flag is skipped. MoveSelectedWasteZone edits the zone
        /// this returns.
        /// </summary>
        public nqUserWasteZone GetFirstSelectedUserWasteZone()
        {
            if (UserWasteZoneCollection == null)
            {
                return null;
            }

            if (UserWasteZoneCollection.Count <= 0)
            {
                return null;
            }

            int zoneCount = UserWasteZoneCollection.Count;
            for (int zoneIndex = 0; zoneIndex < zoneCount; zoneIndex++)
            {
                nqUserWasteZone zone = UserWasteZoneCollection[zoneIndex];
                if (zone != null)
                {
                    if (zone.IsSelected == true)
                    {
                        if ((zone.IsLeftSiteSelected == true) || (zone.IsRightSiteSelected == true))
                        {
                            return zone;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Narrower than GetFirstSelectedUserWasteZone, because the zone must also have IsMouseDown
        /// and IsMouseMoved set. MoveSelectedWasteZone sets IsMouseMoved, so after one move while
        /// the mouse is down this returns that zone.
        /// </summary>
        public nqUserWasteZone GetFirstMovedUserWasteZone()
        {
            if (UserWasteZoneCollection == null)
            {
                return null;
            }

            if (UserWasteZoneCollection.Count <= 0)
            {
                return null;
            }

            int zoneCount = UserWasteZoneCollection.Count;
            for (int zoneIndex = 0; zoneIndex < zoneCount; zoneIndex++)
            {
                nqUserWasteZone zone = UserWasteZoneCollection[zoneIndex];
                if (zone != null)
                {
                    if (zone.IsSelected == true)
                    {
                        if (zone.IsMouseDown == true)
                        {
                            if (zone.IsMouseMoved == true)
                            {
                                if ((zone.IsLeftSiteSelected == true) || (zone.IsRightSiteSelected == true))
                                {
                                    return zone;
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Shifts one edge of the grabbed zone by delta, and the left edge wins if both flags are
        /// set. Example: Start 100, Stop 200, left edge grabbed and delta -5 gives Start 95 with
        /// Stop unchanged. Returns without notifying when no zone is grabbed.
        /// </summary>
        public void MoveSelectedWasteZone(double delta)
        {
            nqUserWasteZone selectedZone = GetFirstSelectedUserWasteZone();
            if (selectedZone == null)
            {
                return;
            }

            if (selectedZone.IsLeftSiteSelected == true)
            {
                selectedZone.Start = selectedZone.Start + delta;
            }
            else if (selectedZone.IsRightSiteSelected == true)
            {
                selectedZone.Stop = selectedZone.Stop + delta;
            }

            // Marks the zone so that GetFirstMovedUserWasteZone can report it.
            selectedZone.IsMouseMoved = true;

            Parent.NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
            NotifyAllBookmarksPresentersToUpdate();
        }


        /// <summary>
        /// Returns the existing zones that overlap startPosition to stopPosition. It returns null,
        /// not an empty list, when none overlap or the collection is empty. Bounds are inclusive,
        /// so a zone that only touches an end counts.
        /// </summary>
        public List<nqWasteStartStop> CheckWasteZoneUnion(double startPosition, double stopPosition)
        {
            List<nqWasteStartStop> foundCollection = null;

            int zoneCount = UserWasteZoneCollection.Count;
            if (zoneCount <= 0)
            {
                return null;
            }

            for (int zoneIndex = 0; zoneIndex < zoneCount; zoneIndex++)
            {
                nqWasteStartStop zone = UserWasteZoneCollection[zoneIndex];

                // Three overlap tests: the zone contains the new start, it contains the new stop,
                // or it lies wholly inside the new range. Example: zone 10–20 against 15–30
                // matches the first test, while zone 16–18 against 15–30 matches only the third.
                if ((zone.Start <= startPosition) && (zone.Stop >= startPosition))
                {
                    //found;
                }
                else if ((zone.Start <= stopPosition) && (zone.Stop >= stopPosition))
                {
                    //found;
                }
                else if ((zone.Start >= startPosition) && (zone.Stop <= stopPosition))
                {
                    //found;
                }
                else
                {
                    continue;
                }

                if (foundCollection == null)
                {
                    foundCollection = new List<nqWasteStartStop>();
                }

                foundCollection.Add(zone);
            }

            return foundCollection;
        }

        /// <summary>
        /// Widens the range in place to cover the overlapping zones. A zone holding the start pulls
        /// startPosition down to its Start, and a zone holding the stop pushes stopPosition up to
        /// its Stop. Example: 15–30 with zone 10–20 becomes 10–30, and zones wholly inside change
        /// nothing. Each test uses values already widened by earlier zones, so with zones 5–12 then
        /// 10–20 the start stays 10, but in the reverse order it reaches 5. unionCollection must
        /// not be null.
        /// </summary>
        public static void UnionWasteZone(ref double startPosition, ref double stopPosition, List<nqWasteStartStop> unionCollection)
        {
            foreach (nqWasteStartStop unionZone in unionCollection)
            {
                if ((unionZone.Start <= startPosition) && (unionZone.Stop >= startPosition))
                {
                    startPosition = unionZone.Start;
                }

                if ((unionZone.Start <= stopPosition) && (unionZone.Stop >= stopPosition))
                {
                    stopPosition = unionZone.Stop;
                }
            }

            return;
        }

        #endregion --------------------------------------------------------------

        #region Ignore by lane and position -------------------------------------

        /// <summary>
        /// Adds an ignore zone covering positions startPosition–stopPosition and lanes
        /// startLane–stopLane, then returns it. The collection is cleared first, so afterwards the
        /// new zone is the only ignore zone.
        /// </summary>
        public nqUserIgnoreZone AddUserIgnoreZone(double startPosition, double stopPosition, int startLane, int stopLane, bool IsSelected = false)
        {
            nqUserIgnoreZone newUserWasteZone = null;

            lock (userIgnoreLock)
            {
                UserIgnoreZoneCollection.Clear();

                if (IsSelected == true)
                {
                    int zoneCount = UserIgnoreZoneCollection.Count;
                    for (int zoneIndex = 0; zoneIndex < zoneCount; zoneIndex++)
                    {
                        nqUserIgnoreZone zone = UserIgnoreZoneCollection[zoneIndex];
                        if (zone != null)
                        {
                            zone.Unselect();
                        }
                    }
                }

                newUserWasteZone = new nqUserIgnoreZone(startPosition, stopPosition, startLane, stopLane) { IsSelected = IsSelected };
                UserIgnoreZoneCollection.Add(newUserWasteZone);
            }

            Parent.NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
            NotifyAllBookmarksPresentersToUpdate();

            return newUserWasteZone;
        }

        /// <summary>
        /// Uses the same two-pass removal of selected zones as the waste-zone version, under
        /// userIgnoreLock.
        /// </summary>
        public void RemoveSelectedUserIgnoreZones()
        {
            lock (userIgnoreLock)
            {
                int zoneCount = UserIgnoreZoneCollection.Count;
                List<nqUserIgnoreZone> toRemove = new List<nqUserIgnoreZone>(10);

                for (int zoneIndex = 0; zoneIndex < zoneCount; zoneIndex++)
                {
                    nqUserIgnoreZone zone = UserIgnoreZoneCollection[zoneIndex];
                    if (zone != null)
                    {
                        if (zone.IsSelected == true)

                        {
                            toRemove.Add(zone);
                        }
                    }
                }

                UserIgnoreZoneCollection.RemoveAll((t) => (toRemove.Contains(t)));
            }

            Parent.NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
            NotifyAllBookmarksPresentersToUpdate();
        }

        public void ClearAllUserIgnoreZones()
        {
            lock (userIgnoreLock)
            {
                UserIgnoreZoneCollection.Clear();
            }

            Parent.NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
            NotifyAllBookmarksPresentersToUpdate();
        }

        /// <summary>
        /// Returns true at the first selected ignore zone. An empty collection gives false.
        /// </summary>
        public bool HasSelectedUserIgnoreZones()
        {
            if (UserIgnoreZoneCollection == null)
            {
                return false;
            }

            if (UserIgnoreZoneCollection.Count <= 0)
            {
                return false;
            }

            int zoneCount = UserIgnoreZoneCollection.Count;
            for (int zoneIndex = 0; zoneIndex < zoneCount; zoneIndex++)
            {
                nqUserIgnoreZone zone = UserIgnoreZoneCollection[zoneIndex];
                if (zone != null)
                {
                    if (zone.IsSelected == true)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Unlike the waste-zone version, any selected zone qualifies here and no edge flag is
        /// needed. GetFirstMoveSelectedUserIgnoreZone adds the edge test.
        /// </summary>
        public nqUserIgnoreZone GetFirstSelectedUserIgnoreZone()
        {
            if (UserIgnoreZoneCollection == null)
            {
                return null;
            }

            if (UserIgnoreZoneCollection.Count <= 0)
            {
                return null;
            }

            int zoneCount = UserIgnoreZoneCollection.Count;
            for (int zoneIndex = 0; zoneIndex < zoneCount; zoneIndex++)
            {
                nqUserIgnoreZone zone = UserIgnoreZoneCollection[zoneIndex];
                if (zone != null)
                {
                    if (zone.IsSelected == true)
                    {
                        return zone;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first selected ignore zone with any of its four edges grabbed.
        /// MoveSelectedIgnoreZone edits the zone this returns.
        /// </summary>
        public nqUserIgnoreZone GetFirstMoveSelectedUserIgnoreZone()
        {
            if (UserIgnoreZoneCollection == null)
            {
                return null;
            }

            if (UserIgnoreZoneCollection.Count <= 0)
            {
                return null;
            }

            int zoneCount = UserIgnoreZoneCollection.Count;
            for (int zoneIndex = 0; zoneIndex < zoneCount; zoneIndex++)
            {
                nqUserIgnoreZone zone = UserIgnoreZoneCollection[zoneIndex];
                if (zone != null)
                {
                    if (zone.IsSelected == true)
                    {
                        if ((zone.IsLeftSiteSelected == true) || (zone.IsRightSiteSelected == true) || (zone.IsTopSiteSelected == true) || (zone.IsBottomSiteSelected))
                        {
                            return zone;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Applies the same tests as GetFirstMoveSelectedUserIgnoreZone, plus IsMouseDown and
        /// IsMouseMoved. MoveSelectedIgnoreZone sets IsMouseMoved.
        /// </summary>
        public nqUserIgnoreZone GetFirstMovedUserIgnoreZone()
        {
            if (UserIgnoreZoneCollection == null)
            {
                return null;
            }

            if (UserIgnoreZoneCollection.Count <= 0)
            {
                return null;
            }

            int zoneCount = UserIgnoreZoneCollection.Count;
            for (int zoneIndex = 0; zoneIndex < zoneCount; zoneIndex++)
            {
                nqUserIgnoreZone zone = UserIgnoreZoneCollection[zoneIndex];
                if (zone != null)
                {
                    if (zone.IsSelected == true)
                    {
                        if (zone.IsMouseDown == true)
                        {
                            if (zone.IsMouseMoved == true)
                            {
                                if ((zone.IsLeftSiteSelected == true) || (zone.IsRightSiteSelected == true) || (zone.IsTopSiteSelected == true) || (zone.IsBottomSiteSelected))
                                {
                                    return zone;
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Moves a horizontal edge by deltaX and a vertical edge by deltaY, each on its own. Left
        /// beats right and top beats bottom when both are set. The vertical move changes
        /// TopDrawingY or BottomDrawingY, not LaneStart or LaneStop. Example: top edge grabbed,
        /// TopDrawingY 40 and deltaY 8 gives 48.
        /// </summary>
        public void MoveSelectedIgnoreZone(double deltaX, double deltaY)
        {
            nqUserIgnoreZone selectedZone = GetFirstMoveSelectedUserIgnoreZone();
            if (selectedZone == null)
            {
                return;
            }

            if (selectedZone.IsLeftSiteSelected == true)
            {
                selectedZone.Start = selectedZone.Start + deltaX;
            }
            else if (selectedZone.IsRightSiteSelected == true)
            {
                selectedZone.Stop = selectedZone.Stop + deltaX;
            }

            if (selectedZone.IsTopSiteSelected == true)
            {
                selectedZone.TopDrawingY = selectedZone.TopDrawingY + deltaY;
            }
            else if (selectedZone.IsBottomSiteSelected == true)
            {
                selectedZone.BottomDrawingY = selectedZone.BottomDrawingY + deltaY;
            }

            selectedZone.IsMouseMoved = true;

            Parent.NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
            NotifyAllBookmarksPresentersToUpdate();
        }

        #endregion --------------------------------------------------------------

        #region Disable some Lanes ----------------------------------------------

        /// <summary>
        /// Sets the selected bit on one lane and keeps its disabled bit. A lane outside 0–31 is
        /// ignored without notification. With unselectOthers, though, UnselectAllLanes has already
        /// cleared every selection and notified before the range check.
        /// </summary>
        public void SelectLane(int lane, bool unselectOthers = false)
        {
            if (unselectOthers == true)
            {
                UnselectAllLanes();
            }

            if ((lane >= 0) && (lane < UserLaneState.Length))
            {
                UserLaneState[lane] |= nqLaneState.lsUserSelected;

                Parent.NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
                NotifyAllBookmarksPresentersToUpdate();
            }
        }

        /// <summary>
        /// Clears only the selected bit on each lane, so disabled bits stay.
        /// </summary>
        public void UnselectAllLanes()
        {
            for (int laneIndex = 0; laneIndex < UserLaneState.Length; laneIndex++)
            {
                UserLaneState[laneIndex] &= ~nqLaneState.lsUserSelected;
            }

            Parent.NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
            NotifyAllBookmarksPresentersToUpdate();
        }

        /// <summary>
        /// Clears the disabled bit on every lane, selected or not.
        /// </summary>
        public void EnableAllLanes()
        {
            for (int laneIndex = 0; laneIndex < UserLaneState.Length; laneIndex++)
            {
                UserLaneState[laneIndex] &= ~nqLaneState.lsUserDisabled;
            }

            Parent.NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
            NotifyAllBookmarksPresentersToUpdate();
        }

        /// <summary>
        /// Sets the disabled bit on each currently selected lane. Selection stays set, so
        /// EnableSelectedLanes can reverse it.
        /// </summary>
        public void DisableSelectedLanes()
        {
            for (int laneIndex = 0; laneIndex < UserLaneState.Length; laneIndex++)
            {
                if (UserLaneState[laneIndex].HasFlag(nqLaneState.lsUserSelected))
                {
                    UserLaneState[laneIndex] |= nqLaneState.lsUserDisabled;
                }
            }

            Parent.NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
            NotifyAllBookmarksPresentersToUpdate();
        }

        public void EnableSelectedLanes()
        {
            for (int laneIndex = 0; laneIndex < UserLaneState.Length; laneIndex++)
            {
                if (UserLaneState[laneIndex].HasFlag(nqLaneState.lsUserSelected))
                {
                    UserLaneState[laneIndex] &= ~nqLaneState.lsUserDisabled;
                }
            }

            Parent.NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
            NotifyAllBookmarksPresentersToUpdate();
        }

        /// <summary>
        /// Returns true if any lane has its selected bit set.
        /// </summary>
        public bool HasSelectedLane()
        {
            for (int laneIndex = 0; laneIndex < UserLaneState.Length; laneIndex++)
            {
                if (UserLaneState[laneIndex].HasFlag(nqLaneState.lsUserSelected))
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsSelectedLaneDisabled()
        {
            for (int laneIndex = 0; laneIndex < UserLaneState.Length; laneIndex++)
            {
                // HasFlag with the combined value needs both bits set. So this is true only when
                // some lane is both selected and disabled; a disabled lane that is not selected
                // does not count.
                const nqLaneState flag = nqLaneState.lsUserDisabled | nqLaneState.lsUserSelected;
                if (UserLaneState[laneIndex].HasFlag(flag))
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Sets the disabled bit for each listed lane and keeps its other bits. Indexes of 32 or
        /// more are skipped, and a repeated index has no further effect. Unlike the other lane
        /// methods, this sends no notification.
        /// </summary>
        public void DisableLanes(int[] disabledlanes)
        {
            foreach (int laneIndex in disabledlanes)
            {
                if (laneIndex < UserLaneState.Length)
                {
                    UserLaneState[laneIndex] |= nqLaneState.lsUserDisabled;
                }
            }

        }

        #endregion --------------------------------------------------------------

        #region Settle defect ---------------------------------------------------

        /// <summary>
        /// Accept the current defect.
        /// </summary>
        public void AcceptDefect(SelectedDefectEntry selectedDefectEntry)
        {
            // Moves the entry from Parent.Defects to AcceptedDefects for its lane. If the entry is
            // not in Parent.Defects nothing changes, so a second call does nothing. lane must
            // index both arrays, and no presenter is notified.
            if (selectedDefectEntry.foundEntry == null) return;

            LaneError foundEntry = selectedDefectEntry.foundEntry;
            int lane = selectedDefectEntry.lane;

            nqListLaneError defects = Parent.Defects[lane];
            if (defects.Contains(foundEntry))
            {
                defects.Remove(foundEntry);

                List<LaneError> accDefects = AcceptedDefects[lane];
                double firstDefectPosition = foundEntry.DefectPosition;
                // Insertion point is one past the first accepted entry whose position is below
                // this defect's. With no such entry, FindIndex returns -1 and the defect goes to
                // index 0. With positions 30, 20, 10 and a new defect at 25, index 1 matches and
                // it goes in at 2.
                int inx = accDefects.FindIndex(t => (t.DefectPosition < firstDefectPosition)) + 1;
                accDefects.Insert(inx, foundEntry);
            }
        }

        /// <summary>
        /// Reject the current defect.
        /// </summary>
        public void RejectDefect(SelectedDefectEntry selectedDefectEntry)
        {
            // Works as the inverse of AcceptDefect: it moves the entry from AcceptedDefects back
            // into Parent.Defects using the same insertion rule. Nothing changes if the entry is
            // not accepted.
            if (selectedDefectEntry.foundEntry == null) return;

            LaneError foundEntry = selectedDefectEntry.foundEntry;
            int lane = selectedDefectEntry.lane;

            nqListLaneError accDefects = AcceptedDefects[lane];
            if (accDefects.Contains(foundEntry))
            {
                accDefects.Remove(foundEntry);

                List<LaneError> defects = Parent.Defects[lane];
                double firstDefectPosition = foundEntry.DefectPosition;
                int inx = defects.FindIndex(t => (t.DefectPosition < firstDefectPosition)) + 1;
                defects.Insert(inx, foundEntry);
            }
        }

        /// <summary>
        /// Accept or reject the current defect.
        /// </summary>
        public bool? ToggleDefect(SelectedDefectEntry selectedDefectEntry)
        {
            // Returns null when there is no entry or it is in neither list, true after accepting
            // and false after moving it back. Parent.Defects is checked first, so an entry present
            // in both lists gets accepted.
            if (selectedDefectEntry.foundEntry == null) return null;

            LaneError foundEntry = selectedDefectEntry.foundEntry;
            int lane = selectedDefectEntry.lane;

            nqListLaneError defects = Parent.Defects[lane];
            if (defects.Contains(foundEntry))
            {
                defects.Remove(foundEntry);

                List<LaneError> accDefects = AcceptedDefects[lane];
                double firstDefectPosition = foundEntry.DefectPosition;
                int inx = accDefects.FindIndex(t => (t.DefectPosition < firstDefectPosition)) + 1;
                accDefects.Insert(inx, foundEntry);

                return true;
            }

            nqListLaneError accDefects2 = AcceptedDefects[lane];
            if (accDefects2.Contains(foundEntry))
            {
                accDefects2.Remove(foundEntry);

                List<LaneError> defects2 = Parent.Defects[lane];
                double firstDefectPosition = foundEntry.DefectPosition;
                int inx = defects2.FindIndex(t => (t.DefectPosition < firstDefectPosition)) + 1;
                defects2.Insert(inx, foundEntry);

                return false;
            }


            return null;
        }

        public void AcceptDefectsInIgnoreZone(nqUserIgnoreZone ignoreZone)
        {
            // For each lane from LaneStart to LaneStop inclusive, moves every pending defect with
            // Start <= position <= Stop into that lane's accepted list as one block. The lanes
            // must stay within 0–31 to index AcceptedDefects, and no presenter is notified.
            for (int laneIndex = ignoreZone.LaneStart; laneIndex <= ignoreZone.LaneStop; laneIndex++)
            {
                nqListLaneError defects = Parent.Defects[laneIndex];

                List<LaneError> subDefectsCollecion = new List<LaneError>();
                // Matches are copied first, because the lane list is then changed by RemoveAll.
                subDefectsCollecion.AddRange(defects.Where(i => ((i.DefectPosition >= ignoreZone.Start) && (i.DefectPosition <= ignoreZone.Stop))));

                if (subDefectsCollecion.Count > 0)
                {
                    defects.RemoveAll((t) => (subDefectsCollecion.Contains(t)));

                    List<LaneError> accDefects = AcceptedDefects[laneIndex];
                    // The block keeps its order from Parent.Defects and is placed by the
                    // single-defect rule, using the block's first entry. Example: defects at 12
                    // and 15 in zone 10–20 go in together, one past the first accepted entry below
                    // 12.
                    double firstDefectPosition = subDefectsCollecion.First().DefectPosition;
                    int inx = accDefects.FindIndex(t => (t.DefectPosition < firstDefectPosition)) + 1;
                    accDefects.InsertRange(inx, subDefectsCollecion);
                }
            }

            return;
        }

        public void RejectDefectsInIgnoreZone(nqUserIgnoreZone ignoreZone)
        {
            // Mirrors AcceptDefectsInIgnoreZone by moving accepted defects inside the zone back to
            // Parent.Defects, with the same lane range and insertion rule.
            for (int laneIndex = ignoreZone.LaneStart; laneIndex <= ignoreZone.LaneStop; laneIndex++)
            {
                nqListLaneError accDefects = AcceptedDefects[laneIndex];

                List<LaneError> subDefectsCollecion = new List<LaneError>();
                subDefectsCollecion.AddRange(accDefects.Where(i => ((i.DefectPosition >= ignoreZone.Start) && (i.DefectPosition <= ignoreZone.Stop))));

                if (subDefectsCollecion.Count > 0)
                {
                    accDefects.RemoveAll((t) => (subDefectsCollecion.Contains(t)));

                    List<LaneError> defects = Parent.Defects[laneIndex];
                    double firstDefectPosition = subDefectsCollecion.First().DefectPosition;
                    int inx = defects.FindIndex(t => (t.DefectPosition < firstDefectPosition)) + 1;
                    defects.InsertRange(inx, subDefectsCollecion);
                }
            }

            return;
        }

        #endregion --------------------------------------------------------------

    }
}
