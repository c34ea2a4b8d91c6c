/*
 * Keeps the rollmap's drawable state: 32 per-lane defect lists, four per-track event lists,
 * per-lane waste and inspection-disabled interval lists, one web waste interval list, and a
 * position counter with its maximum. The rmw methods take 1-based lane or track numbers, subtract
 * one, add an entry or bookmark at a given or current position, record it in
 * nqDefectBookmarksProvider, and remember the last item added. Each change ends by calling
 * NotifyAllPresentersToUpdate, which walks the registered presenters under presentersLock.
 * Intervals stay open with Stop at double.MaxValue until a later bookmark closes or trims them.
 * Clear resets everything, while binary storage persists only the lane disabled and lane waste
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TubeSystem;
using TubeWpfControls.EventDefinition;
using TubeWpfControls.RollMap;
using nqWasteStartStop = TubeSystem.Objects.nqWasteStartStop;
using nqLaneDisabledStartStop = TubeSystem.Objects.nqLaneDisabledStartStop;

namespace TubeWpfControls
{
  /// <summary>
  /// It handles all the defects to be drawn by the ROLLMAP.
  /// </summary>
  public class nqDefectsProviderData : TubeStorage.Binary.IBinaryAccess, TubeStorage.Binary.IBinaryBase
  {
    //--------------------------------------------------------------------------------------------

    #region Methods

    //------------------------------------------------------------------------------------------

    #region Properties

    public double Position
    {
      get { return mPosition; }
      // The setter only writes mPosition and raises no notification, so a caller that moves the
      // position must notify presenters itself, as IncrementCurrentPositionAndMaximum does when
      // invalidateVisual is true.
      set
      {
        if (value != mPosition)
        {
          mPosition = value;
        }
      }
    }

    /// <summary>
    /// Maximum advances in step with Position in both increment methods, and Clear resets it and
    /// Minimum to 0.
    /// </summary>
    protected internal double Maximum { get; set; }

    protected internal double Minimum { get; set; }
    #endregion Properties

    //------------------------------------------------------------------------------------------

    #region Delegates Management

    protected internal void RegisterPresenter(nqIDefectsPresenter presenter)
    {
      // A presenter that is already registered is not added a second time, so it gets one
      // NotifyUpdate per notification however often it registers.
      lock (presentersLock)
      {
        if (!presenters.Contains(presenter))
        {
          presenters.Add(presenter);
        }
      }
    }

    protected internal void UnregisterPresenter(nqIDefectsPresenter presenter)
    {
      // Removing a presenter that is not registered leaves the list unchanged.
      lock (presentersLock)
      {
        if (presenters.Contains(presenter))
        {
          presenters.Remove(presenter);
        }
      }
    }

    protected internal void NotifyAllPresentersToUpdate(NotifyAction aNotifyAction)
    {
      // The lock stays held for the whole loop, so a registration or removal on another thread
      // waits until every presenter has been called; each presenter receives null as the first
      // argument.
      lock (presentersLock)
      {
        foreach (nqIDefectsPresenter presenter in presenters)
        {
          presenter.NotifyUpdate(null, aNotifyAction);
        }
      }
    }

    #endregion Delegates Management

    //--------------------------------------------------------------------------------------------

    #region Public Methods

    public void IncrementCurrentPositionAndMaximum(bool invalidateVisual)
    {
      // Both values are cut to whole numbers by the long cast before mAdd is added, so a Maximum
      // of 7.6 with mAdd 1 becomes 8, not 8.6.
      Maximum = (long)Maximum + mAdd;

      Position = (long)Position + mAdd;

      if (invalidateVisual)
      {
        // Only UpdateMaximum is sent here, and only when invalidateVisual is true.
        NotifyAllPresentersToUpdate(NotifyAction.UpdateMaximum);
      }
    }

    public void IncrementCurrentPositionAndMaximum(bool invalidateVisual, long increment)
    {
      // Same truncation as the overload above but with a caller-chosen step: a Position of 10.4
      // with increment 5 becomes 15.
      Maximum = (long)Maximum + increment;

      Position = (long)Position + increment;

      if (invalidateVisual)
      {
        NotifyAllPresentersToUpdate(NotifyAction.UpdateMaximum);
      }
    }

    public void AddLaneDefectOnCurrentPosition(int lane)
    {
      // The bookmark is added before the list is indexed, and lane is zero-based into the 32
      // Defects lists, so a lane outside 0 to 31 throws after the bookmark is already recorded.
      nqDefectBookmarksProvider.Instance.AddNewDefectBookmark(Position);

      Defects[lane].Add(new nqLaneError() { DefectPosition = Position });
      NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
    }

    private void AddTrackEventOnCurrentPosition(int track)
    {
      nqDefectBookmarksProvider.Instance.AddNewDefectBookmark(Position);

      // track is zero-based into the four TrackEvents lists, 0 to 3; both storage indexes keep
      // their default of 0.
      TrackEvents[track].Add(new nqLaneError() { DefectPosition = Position });
      NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
    }

    //20170506 added to support DefectStorageIndex in the Error class
    public void AddLaneDefectOnCurrentPosition(
      int lane,
      int defectStorageIndex,
      nqLaneWasteState laneWasteState,
      int eventStorageIndex = 0)
    {
      //20170505 The following bookmark is added to allow the reset the proper rollmap when the user clics at a bad repeat or
      // at a button that is going to gole to a bad repeat.
      nqDefectBookmarksProvider.Instance.AddNewDefectBookmark(Position);

      //20170505 Added to register DefectStorageIndex in a new collection in Error
      if (laneWasteState == nqLaneWasteState.OnCurrentWaste)
      {
        // A dot is added only when the state equals OnCurrentWaste exactly; otherwise the flags
        // are tested in order, so a state holding both StartBookmark and StopBookmark opens a
        // waste interval and never closes one, and a stop bookmark is placed at Position - 1,
        // ending the interval on the unit before the current one.
        Defects[lane].Add(new nqLaneError()
        {
          DefectPosition = Position,
          DefectStorageIndex = defectStorageIndex,
          EventStorageIndex = eventStorageIndex
        }
        );
      }
      else if (laneWasteState.HasFlag(nqLaneWasteState.StartBookmark))
      {
        // 20170727 Added to save start bookmark
        AddLaneWasteStartBookmark(lane, Position);
      }
      else if (laneWasteState.HasFlag(nqLaneWasteState.StopBookmark))
      {
        // 20170727 Added to save stop bookmark
        AddLaneWasteStopBookmark(lane, Position - 1);
      }
      // Presenters are invalidated in every branch, including when neither flag matched and
      // nothing was stored.
      NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
    }

    //20170505 added to support DefectStorageIndex in the Error class
    private void AddTrackEventOnCurrentPosition(
     int track,
     int eventStorageIndex,
     int defectStorageIndex = 0)
    {
      //20170505 The following bookmark is added to allow the reset the proper rollmap when the user clics at a bad repeat or
      // at a button that is going to gole to a bad repeat.
      nqDefectBookmarksProvider.Instance.AddNewDefectBookmark(Position);

      //20170505 Added to register DefectStorageIndex in a new collection in Error
      TrackEvents[track].Add(
        new nqLaneError()
        {
          DefectPosition = Position,
          EventStorageIndex = eventStorageIndex,
          DefectStorageIndex = defectStorageIndex
        });

      // The notification comes after the add, so presenters see the new event already in
      // TrackEvents.
      NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
    }

    /// <summary>
    /// Add one defect for the desired position
    /// </summary>
    /// <param name="lane"></param>
    /// <param name="position">The defect position</param>
    public void AddLaneDefect(int lane, int position, int defectStorageIndex = 0, int eventStorageIndex = 0)
    {
      // Unlike the current-position variants, the caller supplies the position, and the bookmark
      // is recorded after presenters are notified.
      Defects[lane].Add(new nqLaneError() { DefectPosition = position, DefectStorageIndex = defectStorageIndex, EventStorageIndex = eventStorageIndex });

      NotifyAllPresentersToUpdate(NotifyAction.Invalidate);

      nqDefectBookmarksProvider.Instance.AddNewDefectBookmark(position);
    }

    private void AddTrackEvent(int track, int position, int eventStorageIndex = 0, int defectStorageIndex = 0)
    {
      TrackEvents[track].Add(new nqLaneError() { DefectPosition = position, EventStorageIndex = eventStorageIndex, DefectStorageIndex = defectStorageIndex });

      NotifyAllPresentersToUpdate(NotifyAction.Invalidate);

      nqDefectBookmarksProvider.Instance.AddNewDefectBookmark(position);
    }

    public void AddWebWasteStartBookmark(double startBookmarkPosition)
    {
      lock (WasteOffOnBookmarksLock)
      {
        // The list is created with one interval and Clear puts one back, so Count - 1 indexes an
        // existing entry as long as nothing else empties the list.
        nqLaneWasteStartStop lastStartStop = WebWasteWasteOffOnCollection[WebWasteWasteOffOnCollection.Count - 1];

        // A start beyond the last Stop opens a new interval running to double.MaxValue; otherwise
        // the last interval is cut to end one unit before the start, so a last interval of 0 to
        // MaxValue with a start of 50 becomes 0 to 49 and nothing new is added.
        if (startBookmarkPosition > lastStartStop.Stop)
        {
          WebWasteWasteOffOnCollection.Add(
          new nqLaneWasteStartStop()
          {
            Start = startBookmarkPosition,
            Stop = double.MaxValue
          }
          );
        }
        else
        {
          lastStartStop.Stop = startBookmarkPosition - 1;
        }
      }

      NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
    }

    public void AddWebWasteStopBookmark(double stopBookmarkPosition)
    {
      // Overwrites Stop of the last interval whether it is still open or was already closed.
      WebWasteWasteOffOnCollection[WebWasteWasteOffOnCollection.Count - 1].Stop = stopBookmarkPosition;

      NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
    }

    public void AddLaneWasteStartBookmark(int lane, double startBookmarkPosition)
    {
      lock (WasteOffOnBookmarksLock)
      {
        var myList = LaneWaste[lane];
        // An empty list gets its first interval opening at the start position.
        if (myList.Count > 0)
        {
          nqWasteStartStop lastStartStop = myList[myList.Count - 1];

          // Because of the - 1, a start equal to the last Stop still opens a new interval: last 10
          // to 40 and start 40 gives 40 > 39 and adds 40 to MaxValue. While the last interval is
          // open, MaxValue - 1 is still MaxValue in double arithmetic, so the test fails, the
          // branch below is skipped, and the start changes nothing.
          if (startBookmarkPosition > lastStartStop.Stop - 1)
          {
            myList.Add(
              new nqWasteStartStop()
              {
                Start = startBookmarkPosition,
                Stop = double.MaxValue
              }
              );
          }
          else if (lastStartStop.Stop != double.MaxValue)
          {
            // A start inside a closed interval trims it instead: last 10 to 40 and start 30 leaves
            // 10 to 29 and adds no new interval.
            lastStartStop.Stop = startBookmarkPosition - 1;
          }
        }
        else
        {
          myList.Add(
          new nqWasteStartStop()
          {
            Start = startBookmarkPosition,
            Stop = double.MaxValue
          }
          );
        }
      }

      NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
    }

    public void AddLaneWasteStopBookmark(int lane, double stopBookmarkPosition)
    {
      lock (WasteOffOnBookmarksLock)
      {
        var myList = LaneWaste[lane];
        if (myList.Count > 0)
        {
          nqWasteStartStop lastStartStop = myList[myList.Count - 1];
          // Only an open last interval is closed; a stop on an empty list or after an already
          // closed interval changes nothing, though presenters are still notified.
          if (lastStartStop.Stop == double.MaxValue)
          {
            lastStartStop.Stop = stopBookmarkPosition;
            // A Start of double.MinValue is replaced by 0, so the closed interval gets a finite
            // beginning.
            if (lastStartStop.Start == double.MinValue)
            {
              lastStartStop.Start = 0;
            }
          }
        }
      }

      NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
    }

    private void AddLaneInspectionOffBookmark(int lane, double inspectionOffBookmarkPosition)
    {
      // Same interval rules as AddLaneWasteStartBookmark, applied to LaneOffOn under its own lock:
      // inspection off opens a disabled interval, is ignored while one is open, and trims a closed
      // one it falls inside.
      lock (LaneDisabledOffOnBookmarksLock)
      {
        var myList = LaneOffOn[lane];
        if (myList.Count > 0)
        {
          nqLaneDisabledStartStop lastStartStop = myList[myList.Count - 1];

          if (inspectionOffBookmarkPosition > lastStartStop.Stop - 1)
          {
            myList.Add(
              new nqLaneDisabledStartStop()
              {
                Start = inspectionOffBookmarkPosition,
                Stop = double.MaxValue
              }
              );
          }
          else if (lastStartStop.Stop != double.MaxValue)
          {
            lastStartStop.Stop = inspectionOffBookmarkPosition - 1;
          }
        }
        else
        {
          myList.Add(
          new nqLaneDisabledStartStop()
          {
            Start = inspectionOffBookmarkPosition,
            Stop = double.MaxValue
          }
          );
        }
      }

      NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
    }

    private void AddLaneInspectionOnBookmark(int lane, double inspectionOnBookmarkPosition)
    {
      lock (LaneDisabledOffOnBookmarksLock)
      {
        var myList = LaneOffOn[lane];
        if (myList.Count > 0)
        {
          nqLaneDisabledStartStop lastStartStop = myList[myList.Count - 1];
          // The disabled interval closes at the exact position given, with no - 1, unlike the lane
          // waste stop reached through AddLaneDefectOnCurrentPosition.
          if (lastStartStop.Stop == double.MaxValue)
          {
            lastStartStop.Stop = inspectionOnBookmarkPosition;
            if (lastStartStop.Start == double.MinValue)
            {
              lastStartStop.Start = 0;
            }
          }
        }
      }

      NotifyAllPresentersToUpdate(NotifyAction.Invalidate);
    }

    /// <summary>
    /// For testing
    /// </summary>
    /// <param name="startIndex"></param>
    /// <param name="count"></param>
    /// <returns></returns>
    private static List<nqLaneError> CreateTestLaneErrorsList(int startIndex, int count, int initialCapacity, int track)
    {
      List<nqLaneError> list = new List<nqLaneError>(initialCapacity);

      // Builds positions startIndex to startIndex + count - 1, with storage indexes offset by
      // track: for track 0 and i = 5 the entry gets DefectStorageIndex 1005 and EventStorageIndex
      // 2005.
      for (int i = startIndex; i < startIndex + count; i++)
      {
        list.Add(
          new nqLaneError()
          {
            DefectPosition = i,
            DefectStorageIndex = ((track + 1) * 1000) + i,
            EventStorageIndex = ((track + 1) * 2000) + i
          }
          );
      }

      return list;
    }

    #region For all
    private void ResetLastUsedIndicies()
    {
      // -1 marks that there is no last item; Clear calls this so none of these fields refers to an
      // entry that was just removed.
      _lastLaneNumber = -1;
      _lastTrackNumber = -1;
      _lastErrorPosition = -1;
      _lastDefectStorageIndex = -1;
      _lastEventStorageIndex = -1;
    }

    #endregion For all

    #region For a lane error
    public void StoreLastDefectPosition(double defectPosition, int laneNumber, int defectStorageIndex)
    {
      // Only the lane-side fields are written here; _lastTrackNumber and _lastEventStorageIndex
      // keep earlier values, so the last-item fields can hold a defect and an older event at once.
      _lastErrorPosition = defectPosition;
      _lastLaneNumber = laneNumber;
      _lastDefectStorageIndex = defectStorageIndex;
    }
    #endregion

    #region For an event
    public void StoreLastEventPosition(double eventPosition, int trackNumber, int eventStorageIndex)
    {
      // Mirror of StoreLastDefectPosition for events; the lane number and defect storage index are
      // left as they were.
      _lastErrorPosition = eventPosition;
      _lastTrackNumber = trackNumber;
      _lastEventStorageIndex = eventStorageIndex;
    }
    #endregion

    #endregion Public Methods

    //-----------------------------------------------------------------------------------------

    #region rm methods (RollMap Web APIs)

    /// <summary>
    /// Moves position counter to the next unit on web (unitMax and unit).
    /// </summary>
    public void rmwNextMax(bool invalidateVisual)
    {
      // Esta instrução decide se a invalidação das áreas se é efetuada ou não.
      // Só configura para efetuar invalidação após incremento de posição se a opção nqDefectsProviderData.Instance.isActivated está ativa.
      // Contudo, só efetua a invalidação de 5 em 5 vezes, por questão de desempenho, porque a invalidação é muito dispendiosa em termos de tempo.
      bool effectivelyInvalidateVisual = isActivated && nextMaxCounter == 0 && invalidateVisual;

      // The increment goes through the static nqDefectsProvider.Instance rather than this object,
      // and redraw is requested only when isActivated, invalidateVisual and a zero counter
      // coincide.
      nqDefectsProvider.Instance.IncrementCurrentPositionAndMaximum(effectivelyInvalidateVisual);

      nqDefectBookmarksProvider.Instance.NewBookmarksRange();

      // The counter runs 0, 1, 2, 3, 4 and wraps, so with invalidateVisual true only the 1st, 6th,
      // 11th and later such calls redraw.
      nextMaxCounter++;

      if (nextMaxCounter == 5)
      {
        nextMaxCounter = 0;
      }
    }

    public void rmwNextMax(bool invalidateVisual, long increment)
    {
      // This overload works on this instance rather than the singleton and passes invalidateVisual
      // through on every call, with no one-in-five step.
      IncrementCurrentPositionAndMaximum(invalidateVisual, increment);

      // Both overloads open a new bookmark range only after the position has moved.
      nqDefectBookmarksProvider.Instance.NewBookmarksRange();
    }

    /// <summary>
    /// Shared by the single-argument rmwNextMax only; it starts at 0, so the first call may redraw.
    /// </summary>
    private int nextMaxCounter;

    public void rmwAddReferenceOnCurrentPosition(int laneNumber)
    {
      // 20190430
      nqDefectBookmarksProvider.Instance.AddNewReferenceBookmark(mPosition);
    }

    public void rmwAddLaneDefectOnCurrentPosition(int laneNumber)
    {
      // laneNumber is 1-based, so lane 1 maps to Defects[0]; the last defect storage index is
      // recorded as -1 because this overload takes none.
      AddLaneDefectOnCurrentPosition(laneNumber - 1);

      StoreLastDefectPosition(mPosition, laneNumber - 1, -1);
    }

    #region rmwAddLaneDefectOnCurrentPositionWithStorageIndex

    /// <summary>
    /// Add a lane defect on current position to the rollmap. I register the record index in the defect lane collection to allow obtain the selected
    /// defect "parent" data for future use. I register the record index of the bad repeat in the defect lane collection to allow obtain the selected
    /// defect row later.
    /// 
    /// Here I need to decide to add a dot or not depending whether the defect occurs between the start_inv and stop_inv bookmarks.
    /// </summary>
    /// <param name="laneNumber"></param>
    /// <param name="defectStorageIndex"></param>
    /// <param name="laneWasteState"></param>
    /// <param name="eventStorageIndex"></param>
    public void rmwAddLaneDefectOnCurrentPosition(
      int laneNumber,
      int defectStorageIndex,
      nqLaneWasteState laneWasteState,
      int eventStorageIndex = 0)
    {
      // The last defect position is stored even when the waste state only produced a bookmark and
      // no dot was added.
      AddLaneDefectOnCurrentPosition(
        laneNumber - 1,
        defectStorageIndex,
        laneWasteState,
        eventStorageIndex);

      StoreLastDefectPosition(mPosition, laneNumber - 1, defectStorageIndex);
    }

    #endregion

    #region rmwAddLaneDefect

    public void rmwAddLaneDefect(int laneNumber, int repeatNumber, int defectStorageIndex = 0, int eventStorageIndex = 0)
    {
      // repeatNumber is used as the defect position, and the last defect storage index is recorded
      // as -1.
      AddLaneDefect(laneNumber - 1, repeatNumber, defectStorageIndex, eventStorageIndex);

      StoreLastDefectPosition(repeatNumber, laneNumber - 1, -1);
    }

    #endregion

    #region IsInWaste

    #region rmwAddLaneInspectionOffBookmarkOnCurrentPosition
    public void rmwAddLaneInspectionDisabledBookmarkOnCurrentPosition(int laneNumber)
    {
      // Converts the 1-based lane and opens a disabled interval at the current position, mPosition
      // being the field behind Position.
      AddLaneInspectionOffBookmark(laneNumber - 1, mPosition);
    }
    #endregion

    #region rmwAddLaneInspectionOnBookmarkOnCurrentPosition

    public void rmwAddLaneInspectionEnabledBookmarkOnCurrentPosition(int laneNumber)
    {
      // Closes the lane's open disabled interval at the current position; nothing changes if none
      // is open.
      AddLaneInspectionOnBookmark(laneNumber - 1, mPosition);
    }
    #endregion

    #endregion

    #region rmwAddTrackEvent (RollMap Web APIs)

    /// <summary>
    /// Add a track event to the rollmap. I register the record index in the event track collection to allow obtain the selected
    /// defect "parent" data for future use. I register the record index of the event in the track event collection to allow obtain the selected
    /// defect row later.
    /// </summary>
    /// <param name="trackNumber"></param>
    /// <param name="repeatNumber"></param>
    /// <param name="eventStorageIndex"></param>
    /// <param name="defectStorageIndex"></param>
    public void rmwAddTrackEvent(int trackNumber, int repeatNumber, int eventStorageIndex = 0, int defectStorageIndex = 0)
    {
      // trackNumber 1 to 4 maps to TrackEvents 0 to 3, and the last event storage index is
      // recorded as -1.
      AddTrackEvent(trackNumber - 1, repeatNumber, eventStorageIndex, defectStorageIndex);

      StoreLastEventPosition(repeatNumber, trackNumber - 1, -1);
    }

    #endregion


    //-----------------------------------------------------------------------------------------

    #region Clear

    public void Clear()
    {
      // Presenters get PauseBackgroundWorker before any list is emptied and ResumeBackgroundWorker
      // only after every field below has been reset.
      NotifyAllPresentersToUpdate(NotifyAction.PauseBackgroundWorker);

      foreach (List<nqLaneError> list in Defects)
      {
        list.Clear();
      }

      foreach (List<nqLaneError> list in TrackEvents)
      {
        list.Clear();
      }

      // 20170728 Created to reset the LaneWaste collection
      foreach (TubeWpfControls.EventDefinition.nqListLaneWaste list in LaneWaste)
      {
        list.Clear();
      }

      // Created to reset to LaneOffOn collection
      foreach (List<nqLaneDisabledStartStop> list in LaneOffOn)
      {
        // A lane whose last disabled interval was still open stays disabled: its list is replaced
        // by one interval from 0 to MaxValue. A lane whose last interval was closed, or that had
        // none, ends up empty.
        bool adiciona = true;

        if (list.Count == 0)
        {
          adiciona = false;
        }
        else if (list[list.Count - 1].Stop != double.MaxValue)
        {
          adiciona = false;
        }
        else
        {
          adiciona = true;
        }

        list.Clear();

        if (adiciona)
        {
          list.Add(
          new nqLaneDisabledStartStop()
          {
            Start = 0,
            Stop = double.MaxValue
          }
          );
        }
      }


      // Created to reset the WebWasteWasteOffOnCollection collection
      WebWasteWasteOffOnCollection.Clear();

      // The web waste list gets back one open interval, here starting at double.MinValue rather
      // than the initial 0, so AddWebWasteStartBookmark and AddWebWasteStopBookmark find a last
      // entry.
      WebWasteWasteOffOnCollection.Add(
      new nqLaneWasteStartStop()
      {
        Start = double.MinValue,
        Stop = double.MaxValue
      }
      );

      // Writes the field directly instead of going through the Position setter; position and
      // maximum both start again from 0.
      mPosition = 0;

      Minimum = Maximum = 0;

      // Clears the last-item fields as well, so they refer to nothing that was just removed.
      ResetLastUsedIndicies();

      NotifyAllPresentersToUpdate(NotifyAction.ResumeBackgroundWorker);
    }

    #endregion Clear

    #region IBinaryAccess INTERFACE 

    int TubeStorage.Binary.IBinaryAccess.BinaryRead(TubeStorage.Binary.IBinaryTypeIO io, System.IO.BinaryReader reader, short aObjectVersion)
    {
      // Reads LaneOffOn then LaneWaste, the same order BinaryWrite uses; the defect, track and web
      // waste lists and the position are neither written nor read.
      LaneOffOn = io.BinaryRead(reader);
      LaneWaste = io.BinaryRead(reader);
      return _fixedStorageSize;
    }

    int TubeStorage.Binary.IBinaryAccess.BinaryWrite(TubeStorage.Binary.IBinaryTypeIO io, System.IO.BinaryWriter writer)
    {
      io.BinaryWrite(writer, LaneOffOn);
      io.BinaryWrite(writer, LaneWaste);
      return _fixedStorageSize;
    }


    #endregion IBinaryAccess INTERFACE 

    #region IBinaryBase Propriedades

    short TubeStorage.Binary.IBinaryBase.Version
    {
      // Always 0; the setter ignores the value.
      get { return 0; }
      set { }
    }
    bool TubeStorage.Binary.IBinaryBase.IsFixedSize
    {
      // Reported as not fixed size, and the size given here and by both binary methods is
      // _fixedStorageSize, -1.
      get { return false; }
    }
    int TubeStorage.Binary.IBinaryBase.StorageSize
    {
      get { return _fixedStorageSize; }
    }

    #endregion IBinaryBase Propriedades
    #endregion

    //-----------------------------------------------------------------------------------------

    #endregion Methods

    //-----------------------------------------------------------------------------------------

    #region Fields

    //------------------------------------------------------------------------------------------

    #region Delegates

    private object presentersLock = new object();

    #endregion Delegates

    //-----------------------------------------------------------------------------------------

    #region Defects

    public object defectBookmarksLock = new object();

    public object referenceBookmarksLock = new object();

    /// <summary>
    /// WasteOffOnBookmarksLock guards lane waste changes and web waste starts, while
    /// LaneDisabledOffOnBookmarksLock guards LaneOffOn; presenter notifications are sent after
    /// these locks are released.
    /// </summary>
    public object WasteOffOnBookmarksLock = new object();

    public object LaneDisabledOffOnBookmarksLock = new object();

    #endregion Defects

    //------------------------------------------------------------------------------------------

    #region Public Attributes

    public const int InitialLaneCapacity = 10000;
    /// <summary>
    /// Initial capacities for the defect and track lists; the lists grow past them when needed.
    /// </summary>
    public const int InitialTrackCapacity = 10000;

    /// <summary>
    /// Starting capacity of each LaneWaste list and of the web waste list, and of each LaneOffOn
    /// list on the next line.
    /// </summary>
    public const int InitialLaneWasteCapacity = 200;    //20180803 - 10 -> 200
    public const int InitialLaneDisabledCapacity = 50;  //20180803-15 -> 50

    #endregion Public Attributes

    //-----------------------------------------------------------------------------------------

    #region Properties

    private List<nqIDefectsPresenter> presenters = new List<nqIDefectsPresenter>();

    #endregion Properties

    //------------------------------------------------------------------------------------------

    #region Handlers

    #endregion Handlers

    //-----------------------------------------------------------------------------------------

    #region Private Internal Members

    protected double mPosition;

    private bool reverseDirection;

    /// <summary>
    /// Step for the single-argument IncrementCurrentPositionAndMaximum; nothing here changes it
    /// from 1.
    /// </summary>
    private long mAdd = 1;

    #endregion Private Internal Members

    //------------------------------------------------------------------------------------------

    #region Fields

    public List<nqLaneError>[] Defects = new List<nqLaneError>[]{
      new List<nqLaneError>(InitialLaneCapacity),
      new List<nqLaneError>(InitialLaneCapacity),
      new List<nqLaneError>(InitialLaneCapacity),
      new List<nqLaneError>(InitialLaneCapacity),
      new List<nqLaneError>(InitialLaneCapacity),
      new List<nqLaneError>(InitialLaneCapacity),
      new List<nqLaneError>(InitialLaneCapacity),
      new List<nqLaneError>(InitialLaneCapacity),
      new List<nqLaneError>(InitialLaneCapacity),
      new List<nqLaneError>(InitialLaneCapacity),
      new List<nqLaneError>(InitialLaneCapacity),
      new List<nqLaneError>(InitialLaneCapacity),
      new List<nqLaneError>(InitialLaneCapacity),
      new List<nqLaneError>(InitialLaneCapacity),
      new List<nqLaneError>(InitialLaneCapacity),
      new List<nqLaneError>(InitialLaneCapacity),
      new List<nqLaneError>(InitialLaneCapacity),
      new List<nqLaneError>(InitialLaneCapacity),
      new List<nqLaneError>(InitialLaneCapacity),
      new List<nqLaneError>(InitialLaneCapacity),
      new List<nqLaneError>(InitialLaneCapacity),
      new List<nqLaneError>(InitialLaneCapacity),
      new List<nqLaneError>(InitialLaneCapacity),
      new List<nqLaneError>(InitialLaneCapacity),
      new List<nqLaneError>(InitialLaneCapacity),
      new List<nqLaneError>(InitialLaneCapacity),
      new List<nqLaneError>(InitialLaneCapacity),
      new List<nqLaneError>(InitialLaneCapacity),
      new List<nqLaneError>(InitialLaneCapacity),
      new List<nqLaneError>(InitialLaneCapacity),
      new List<nqLaneError>(InitialLaneCapacity),
      new List<nqLaneError>(InitialLaneCapacity)
    };

    /// <summary>
    /// Four track lists, indexed 0 to 3 by the track methods, next to the 32 lane lists of Defects
    /// above.
    /// </summary>
    public List<nqLaneError>[] TrackEvents = new List<nqLaneError>[]{      
      new List<nqLaneError>(InitialTrackCapacity),
      new List<nqLaneError>(InitialTrackCapacity),
      new List<nqLaneError>(InitialTrackCapacity),
      new List<nqLaneError>(InitialTrackCapacity)
    };

    /// <summary>
    /// The reference is readonly but the contents change; it starts with one open interval from 0,
    /// which Clear replaces with one from double.MinValue.
    /// </summary>
    protected internal readonly List<EventDefinition.nqLaneWasteStartStop> WebWasteWasteOffOnCollection =
      new List<EventDefinition.nqLaneWasteStartStop>(InitialLaneWasteCapacity) //20180803 - 10 -> 200
      {
        new EventDefinition.nqLaneWasteStartStop()
        {
          Start = 0,
          Stop = double.MaxValue
        }
      };

    /// <summary>
    /// 32 lane waste lists, one per Defects lane, so lane indexes 0 to 31 are valid for both;
    /// BinaryRead replaces the whole array.
    /// </summary>
    public TubeWpfControls.EventDefinition.nqListLaneWaste[] LaneWaste = new TubeWpfControls.EventDefinition.nqListLaneWaste[]{
      new TubeWpfControls.EventDefinition.nqListLaneWaste(InitialLaneWasteCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneWaste(InitialLaneWasteCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneWaste(InitialLaneWasteCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneWaste(InitialLaneWasteCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneWaste(InitialLaneWasteCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneWaste(InitialLaneWasteCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneWaste(InitialLaneWasteCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneWaste(InitialLaneWasteCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneWaste(InitialLaneWasteCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneWaste(InitialLaneWasteCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneWaste(InitialLaneWasteCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneWaste(InitialLaneWasteCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneWaste(InitialLaneWasteCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneWaste(InitialLaneWasteCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneWaste(InitialLaneWasteCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneWaste(InitialLaneWasteCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneWaste(InitialLaneWasteCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneWaste(InitialLaneWasteCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneWaste(InitialLaneWasteCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneWaste(InitialLaneWasteCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneWaste(InitialLaneWasteCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneWaste(InitialLaneWasteCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneWaste(InitialLaneWasteCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneWaste(InitialLaneWasteCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneWaste(InitialLaneWasteCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneWaste(InitialLaneWasteCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneWaste(InitialLaneWasteCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneWaste(InitialLaneWasteCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneWaste(InitialLaneWasteCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneWaste(InitialLaneWasteCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneWaste(InitialLaneWasteCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneWaste(InitialLaneWasteCapacity)
    };

    /// <summary>
    /// 32 lists of inspection-disabled intervals, one per lane; BinaryRead replaces the whole
    /// array, and Clear keeps an open interval for each lane that was disabled.
    /// </summary>
    public TubeWpfControls.EventDefinition.nqListLaneDisabled[] LaneOffOn = new TubeWpfControls.EventDefinition.nqListLaneDisabled[]{
      new TubeWpfControls.EventDefinition.nqListLaneDisabled(InitialLaneDisabledCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneDisabled(InitialLaneDisabledCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneDisabled(InitialLaneDisabledCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneDisabled(InitialLaneDisabledCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneDisabled(InitialLaneDisabledCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneDisabled(InitialLaneDisabledCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneDisabled(InitialLaneDisabledCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneDisabled(InitialLaneDisabledCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneDisabled(InitialLaneDisabledCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneDisabled(InitialLaneDisabledCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneDisabled(InitialLaneDisabledCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneDisabled(InitialLaneDisabledCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneDisabled(InitialLaneDisabledCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneDisabled(InitialLaneDisabledCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneDisabled(InitialLaneDisabledCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneDisabled(InitialLaneDisabledCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneDisabled(InitialLaneDisabledCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneDisabled(InitialLaneDisabledCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneDisabled(InitialLaneDisabledCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneDisabled(InitialLaneDisabledCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneDisabled(InitialLaneDisabledCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneDisabled(InitialLaneDisabledCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneDisabled(InitialLaneDisabledCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneDisabled(InitialLaneDisabledCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneDisabled(InitialLaneDisabledCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneDisabled(InitialLaneDisabledCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneDisabled(InitialLaneDisabledCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneDisabled(InitialLaneDisabledCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneDisabled(InitialLaneDisabledCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneDisabled(InitialLaneDisabledCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneDisabled(InitialLaneDisabledCapacity),
      new TubeWpfControls.EventDefinition.nqListLaneDisabled(InitialLaneDisabledCapacity)
    };

    #endregion Fields

    //------------------------------------------------------------------------------------------

    #region "Private Members"

    private bool isActivated = true;

    #endregion "Private Members"

    #region IBinaryBase INTERFACE

    /// <summary>
    /// Returned as the size by BinaryRead, BinaryWrite and StorageSize alike; nothing here changes
    /// it.
    /// </summary>
    private int _fixedStorageSize = -1;
    #endregion

    #endregion Fields

    //-----------------------------------------------------------------------------------------

    #region public members

    /// <summary>
    /// Last lane position created
    /// </summary>
    //20170506 Added to support inspection results
    public int _lastLaneNumber;

    /// <summary>
    /// Last track position created
    /// </summary>
    //20170506 Added to support track results
    public int _lastTrackNumber;

    /// <summary>
    /// Last defect/event position created
    /// </summary>
    public double _lastErrorPosition;

    /// <summary>
    /// When we move to a lane defect to see the defect's result, so this index is keeped.
    /// </summary>
    //20170506 Added to support inspection results
    public int _lastDefectStorageIndex;

    /// <summary>
    /// When we move to a track event to see the event's result, so this index is keeped.
    /// </summary>
    //20170506 Added to support track results
    public int _lastEventStorageIndex;

    #endregion public members

    //--------------------------------------------------------------------------------------------
  }
}
