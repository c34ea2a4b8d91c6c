using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using NLog;
using TubeContracts.Enums;
using TubeStorage.Binary;
using TubeStorage.Xml;
using TubeSystem.Objects.Bookmarks;
using TubeSystem.Objects.Orders;
using TubeSystem.Objects.Workflow;
using TubeWpfControls;

namespace TubeSystem.Objects
{
    /// <summary>
    /// Defect data of the roll being inspected or viewed: what the defect file service writes and
    /// reads beside the defect file, and the user's workflow edits.
    /// </summary>
    public partial class DefectsData
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Bookmark file beside the defect file of a roll.
        /// </summary>
        public const string BookmarkFileName = "rollmap.tbp";

        /// <summary>
        /// Workflow file (TubeScanWorkflow) in the folder of a roll.
        /// </summary>
        public const string WorkflowFileName = "workflow.xml";

        private const int LiveUpdateIntervalMs = 200;
        private Timer m_LiveUpdateTimer;
        private NotifyAction m_LiveUpdateAction;
        private int m_LiveUpdatePending;

        /// <summary>
        /// Registrars of the live roll map, told by the data made without arguments (the defect
        /// file service's); TubeScan registers its roll map window in them.
        /// </summary>
        public static nqDefectPresentersRegistrar DefectPresentersRegistrarInstance { get; } = new nqDefectPresentersRegistrar();
        public static nqBookmarksPresentersRegistrar BookmarksPresentersRegistrarInstance { get; } = new nqBookmarksPresentersRegistrar();

        public DefectsData() : this(DefectPresentersRegistrarInstance, BookmarksPresentersRegistrarInstance)
        {
        }

        public CustomizableBookmarkList CustomBookmarks { get; } = new CustomizableBookmarkList();

        /// <summary>
        /// Writes lane waste, lane off/on, bookmarks, customizable bookmarks and web waste.
        /// </summary>
        public void SaveData(Stream stream)
        {
            using (var writer = new BinaryWriter(stream, Encoding.UTF8, true))
            {
                var io = nqRegisterKnownBinaryTubeScanTypes.Instance;
                io.BinaryWrite(writer, this);
                lock (CustomBookmarks)
                {
                    io.BinaryWrite(writer, CustomBookmarks);
                }
                lock (WasteOffOnBookmarksLock)
                {
                    writer.Write(_webWaste.Count);
                    foreach (var waste in _webWaste)
                    {
                        writer.Write(waste.Start);
                        writer.Write(waste.Stop);
                    }
                }
            }
        }

        /// <summary>
        /// Reads what SaveData wrote for the roll; false when the roll has no bookmark file or it
        /// cannot be read, and the data stays as it was.
        /// </summary>
        public bool LoadWasteAndBookmarks(RollTicket roll)
        {
            var fileName = Path.Combine(roll.AbsoluteDirectory, BookmarkFileName);
            try
            {
                using (var reader = new BinaryReader(File.OpenRead(fileName), Encoding.UTF8))
                {
                    var io = nqRegisterKnownBinaryTubeScanTypes.Instance;
                    DefectsData stored = io.BinaryRead(reader);
                    CustomizableBookmarkList customBookmarks = io.BinaryRead(reader);
                    int webWasteCount = reader.ReadInt32();
                    var webWaste = new nqWasteStartStop[webWasteCount];
                    for (int i = 0; i < webWasteCount; i++)
                    {
                        webWaste[i] = new nqWasteStartStop { Start = reader.ReadDouble(), Stop = reader.ReadDouble() };
                    }

                    _laneOffOn = stored._laneOffOn;
                    _laneWaste = stored._laneWaste;
                    Bookmarks.InspectionOffOnCollection = stored.Bookmarks.InspectionOffOnCollection;
                    lock (CustomBookmarks)
                    {
                        CustomBookmarks.Clear();
                        CustomBookmarks.AddRange(customBookmarks);
                    }
                    lock (WasteOffOnBookmarksLock)
                    {
                        _webWaste.Clear();
                        _webWaste.AddRange(webWaste);
                    }
                }
            }
            catch (Exception e)
            {
                log.Warn(e, "Could not read waste and bookmarks from {0}", fileName);
                return false;
            }
            NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
            return true;
        }

        /// <summary>
        /// Writes the user's waste zones and disabled lanes with the roll ticket into the roll's
        /// workflow file.
        /// </summary>
        public virtual bool SaveWorkflow(RollTicket roll)
        {
            var workflow = new TubeScanWorkflow
            {
                OrderPart = roll,
                UserWasteZones = Workflow.UserWasteZoneCollection.ToList(),
                UserDisabledLanes = Enumerable.Range(0, Workflow.UserLaneState.Length).Where(lane => Workflow.UserLaneState[lane].HasFlag(nqLaneState.lsUserDisabled)).ToArray()
            };
            try
            {
                var document = CustomXmlSerializer.Serialize(workflow, 0, nameof(TubeScanWorkflow), nqTubeScanVersion.TubeScanAssemblyVersion);
                CustomXmlSerializer.WriteToFile(document, Path.Combine(roll.AbsoluteDirectory, WorkflowFileName), FileOptions.WriteThrough);
                return true;
            }
            catch (Exception e)
            {
                log.Error(e, "Could not save the workflow of roll {0}", roll);
                return false;
            }
        }

        /// <summary>
        /// Takes the waste zones and disabled lanes from the roll's workflow file; false when there
        /// is none (no waste zones, all lanes on) or it cannot be read.
        /// </summary>
        public bool LoadWorkflow(RollTicket roll)
        {
            var fileName = Path.Combine(roll.AbsoluteDirectory, WorkflowFileName);
            Workflow.SetUserWasteZones(new System.Collections.Generic.List<nqUserWasteZone>());
            Workflow.EnableAllLanes();
            if (!File.Exists(fileName))
            {
                return false;
            }
            try
            {
                var workflow = TubeScanWorkflow.LoadFromFile(fileName);
                Workflow.SetUserWasteZones(workflow.UserWasteZones ?? new System.Collections.Generic.List<nqUserWasteZone>());
                Workflow.DisableLanes(workflow.UserDisabledLanes ?? new int[0]);
                return true;
            }
            catch (Exception e)
            {
                log.Warn(e, "Could not load the workflow of roll {0}", roll);
                return false;
            }
        }

        /// <summary>
        /// Adds a lane defect or a lane waste start or stop at the current position, by the lane's
        /// waste state. laneNumber counts from 1.
        /// </summary>
        public void rmwAddLaneDefectOnCurrentPosition(int laneNumber, int defectStorageIndex, WasteState laneWasteState, LaneDefectSize errorSize, int eventStorageIndex = 0, bool suppressNotifyUpdate = false)
        {
            int lane = laneNumber - 1;
            LaneError error = null;
            if ((laneWasteState & (WasteState.Manual | WasteState.Sample)) != 0)
            {
                Bookmarks.AddNewDefectBookmark(Position);
                error = new LaneError(lane, -1, Position, defectStorageIndex, eventStorageIndex) { DefectSize = errorSize };
                _defects[lane].Add(error);
                _defects[lane].IncrementLocalChanges();
            }
            if (laneWasteState.HasFlag(WasteState.Start))
            {
                AddLaneWasteStartPosition(lane, Position);
            }
            if (laneWasteState.HasFlag(WasteState.Stop))
            {
                AddLaneWasteStopPosition(lane, Position - 1);
            }
            StoreLastDefectPosition(error, Position, lane, defectStorageIndex);
            if (!suppressNotifyUpdate)
            {
                NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
            }
        }

        /// <summary>
        /// Starts or ends web waste at the current position.
        /// </summary>
        public void AddWebWaste(WasteState webWaste)
        {
            if (webWaste.HasFlag(WasteState.Start))
            {
                AddWebWasteStartPosition(Position);
            }
            if (webWaste.HasFlag(WasteState.Stop))
            {
                AddWebWasteStopPosition(Position - 1);
            }
        }

        /// <summary>
        /// Moves the current position to the end of the data.
        /// </summary>
        public void UpdateAllToMaximum()
        {
            Position = Maximum;
            NotifyAllPresentersToUpdate(NotifyAction.UpdateMaximum);
        }

        /// <summary>
        /// One more repeat: the end of the data and the current position move on together.
        /// </summary>
        public void LivePositionIncrementToMaximum()
        {
            rmwNextMax(true);
        }

        /// <summary>
        /// Lanes in waste at position, one bit per lane: lane waste, web waste (all lanes) and the
        /// user's waste zones.
        /// </summary>
        public uint GetWasteMask(double position)
        {
            uint mask = 0;
            for (int lane = 0; lane < _laneWaste.Length; lane++)
            {
                if (_laneWaste[lane].Any(w => position >= w.Start && position <= w.Stop))
                {
                    mask |= 1u << lane;
                }
            }
            lock (WasteOffOnBookmarksLock)
            {
                // The first range is the placeholder the list starts with, not web waste.
                if (_webWaste.Skip(1).Any(w => position >= w.Start && position <= w.Stop))
                {
                    mask = uint.MaxValue;
                }
            }
            lock (Workflow.userWasteLock)
            {
                foreach (var zone in Workflow.UserWasteZoneCollection.Where(z => position >= z.Start && position <= z.Stop))
                {
                    mask |= zone.IsWebZone ? uint.MaxValue : zone.LaneMask;
                }
            }
            return mask;
        }

        /// <summary>
        /// Accepts or rejects the selected defect, or every defect on its repeat in the active
        /// lanes; toggleTo sets the state instead of flipping it. Returns the new state.
        /// </summary>
        public virtual bool ToggleDefect(SelectedDefect selectedDefect, int activeLanes, bool? toggleTo = null, bool skipped = false)
        {
            bool result;
            if (selectedDefect.EntireRepeatSelected)
            {
                var errors = _defects.Take(activeLanes).SelectMany(lane => lane).Where(e => e.DefectPosition == selectedDefect.DefectPosition).ToList();
                result = toggleTo ?? !errors.All(e => e.Accepted);
                errors.ForEach(e => e.Toggle(result, skipped));
            }
            else
            {
                result = selectedDefect.LaneError.Toggle(toggleTo, skipped);
            }
            NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
            return result;
        }

        /// <summary>
        /// The first defect after position in the active lanes that matches searchTypes, or null.
        /// </summary>
        public LaneError FindNextDefectiveRepeat(double position, int activeLanes, DefectSearchTypes searchTypes)
        {
            return _defects.Take(activeLanes)
                .SelectMany(lane => lane)
                .Where(e => e.DefectPosition > position
                            && (e.Accepted ? searchTypes.HasFlag(DefectSearchTypes.UserAccepted) : searchTypes.HasFlag(DefectSearchTypes.NotAccepted)))
                .OrderBy(e => e.DefectPosition)
                .FirstOrDefault();
        }

        /// <summary>
        /// Makes sure the presenters get action at most every 200 ms while updates are pending, so
        /// a live position moving every repeat does not redraw on every step.
        /// </summary>
        protected void CheckLiveUpdateTaskRunning(NotifyAction action)
        {
            m_LiveUpdateAction = action;
            if (m_LiveUpdateTimer == null)
            {
                m_LiveUpdateTimer = new Timer(_ =>
                {
                    if (Interlocked.Exchange(ref m_LiveUpdatePending, 0) != 0)
                    {
                        NotifyAllPresentersToUpdate(m_LiveUpdateAction);
                    }
                }, null, LiveUpdateIntervalMs, LiveUpdateIntervalMs);
            }
        }

        /// <summary>
        /// Marks a change the next live update shows.
        /// </summary>
        protected void CheckForceNewUpdate()
        {
            Interlocked.Exchange(ref m_LiveUpdatePending, 1);
        }
    }
}
