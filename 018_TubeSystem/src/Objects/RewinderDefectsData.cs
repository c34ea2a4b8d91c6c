using System;

using NLog;

using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.Utils;

using TubeSystem.Workflow;
using TubeWpfControls;

namespace TubeSystem.Objects
{
    /// <summary>
    /// Defect data of a rewinder roll, moved along by live position ticks, with jumps over waste
    /// cut out during rewinding.
    /// </summary>
    public class RewinderDefectsData : DefectsData, IDisposable
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        // A flag stating there are unsaved changes.
        private bool m_UnsavedChanges;
        // Flag for dispose
        private bool m_Disposed;
        // The rewinder waste handling logic class.
        private WasteRewinderCutting m_WasteRewinderHandling;

        /// <summary>
        /// True while entries are held mirrored against Maximum.
        /// </summary>
        public bool Inverted { get; private set; }

        //This event is fired when live update reaches the last event
        public event Action EndOfRollReached = () => { };
        //This event is fired when live update reaches the next event
        public event Action<LaneError> NextDefectReached = _ => { };
        //This event is fired when the live position jumps over removed waste
        public event Action<(double oldPosition, double newPosition)> Jumped = _ => { };
        //Save Jump Offsets after wast was removed during exposure.
        private (double from, double to) m_Jump = (Double.MinValue, Double.MinValue);
        //Used for event that the eol was reached.
        private bool m_EndOfRollAlreadyFired = true;
        //Used for event that the next defect was reached.
        private LaneError m_NextDefect = new LaneError();

        /// <summary>
        /// Read once at construction; if the service is not registered, waste events are never
        /// handled.
        /// </summary>
        private IWasteRemovalDetection m_WasteRemovalService = ServiceExtensions.Services[ServiceType.WasteRemoval] as IWasteRemovalDetection;

        public RewinderDefectsData(nqDefectPresentersRegistrar defectPresentersRegistrar, nqBookmarksPresentersRegistrar bookmarksPresentersRegistrar)
            : base(defectPresentersRegistrar, bookmarksPresentersRegistrar)
        {
            // Initialize waste handling logic in base class constructor with this! Can cause some complications when this workflow isn't the correct type yet.
            m_WasteRewinderHandling = new WasteRewinderCutting(this.Workflow);

            // Subscribe to waste events
            if (m_WasteRemovalService != null)
            {
                // The explicit Invoker casts create new delegates, so the -= in Dispose removes
                // delegates that may not match these; the handlers may stay attached.
                m_WasteRemovalService.OnWasteStart += (Invoker<int, long>)new Action<int, long>(WasteRemovalService_OnWasteStart);
                m_WasteRemovalService.OnWasteStop += (Invoker<long>)new Action<long>(WasteRemovalService_OnWasteStop);
            }
        }

        /// <summary>
        /// Inverted is only reset here; entries are not inverted back.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            Inverted = false;
            m_NextDefect = new LaneError();
            m_UnsavedChanges = false;
        }

        /// <summary>
        /// Inverts back to normal order only when there is something to save, then saves.
        /// </summary>
        public override bool SaveWorkflow(Objects.Orders.RollTicket roll)
        {
            // The roll is saved in inverted form, so restore it to non-inverted
            if (m_UnsavedChanges && Inverted)
                InvertEntries(Maximum, false);

            if (!m_UnsavedChanges)
                return true;

            return base.SaveWorkflow(roll);
        }

        public override bool ToggleDefect(SelectedDefect selectedDefect, int activeLanes, bool? toggleTo = null, bool skipped = false)
        {
            var ret = base.ToggleDefect(selectedDefect, activeLanes, toggleTo, skipped);

            // When the user toggles the highlighted defect, the highlight moves on to the next
            // unaccepted one.
            if (selectedDefect.DefectPosition == m_NextDefect?.DefectPosition && CheckNextDefect(selectedDefect.DefectPosition))
            {
                SetNextDefect(activeLanes, DefectSearchTypes.NotAccepted);
            }
            m_UnsavedChanges = true;
            return ret;
        }

        /// <summary>
        /// Called once per repeat; moves by one position, jumps over removed waste, or fires end of
        /// roll once.
        /// </summary>
        public void LivePositionIncrement(int activeLanes)
        {
            //Special Case1: There may never be more than one repeat at every given position on the roll.
            //               This would indicate the rewinder has spun the roll up to far and we are missing data. 
            //               Hence, when in Rewinder mode we bind a one to one relation between position and  the amount of repeats that are checked. 
            CheckLiveUpdateTaskRunning(NotifyAction.NavigateToCurrent);

            // Check if we reached a jump position (caused by ther rewinder waste removal feature)
            if (Position == m_Jump.from)
            {
                // Lands one before the target, so the next tick reaches the jump target.
                Position = m_Jump.to - 1;
                Jumped(m_Jump);

                // Remove jump position so that it is not detected again.
                m_Jump = (Double.MinValue, Double.MinValue);
            }
            else if (Position < Maximum)
            {
                ++Position;

                // Looks two repeats ahead so the defect is announced before it arrives.
                if (CheckNextDefect(Position + 2))
                {
                    NextDefectReached(m_NextDefect);
                    SetNextDefect(activeLanes, DefectSearchTypes.NotAccepted);
                }
            }
            else if (Maximum > 0 && Position == Maximum && !m_EndOfRollAlreadyFired)
            {
                EndOfRollReached();
                m_EndOfRollAlreadyFired = true;
            }
            m_WasteRewinderHandling.Rewind(Position);
            CheckForceNewUpdate();
        }

        public void SetCurrentPosition(bool invalidateVisual, double newPos)
        {
            Position = newPos;
            // Moving back before the end re-arms the end-of-roll event.
            m_EndOfRollAlreadyFired = Position >= Maximum;

            if (invalidateVisual) NotifyAllPresentersToUpdate(NotifyAction.NavigateToCurrent);
        }

        /// <summary>
        /// Mirrors every entry collection against maximum; calling it a second time flips
        /// Inverted back.
        /// </summary>
        public void InvertEntries(double maximum, bool reverseAll)
        {
            foreach (var lane in _defects)
                lane.InvertEntries(maximum);
            foreach (var lane in _trackEvents)
                lane.InvertEntries(maximum);
            // The first range is the placeholder the list starts with; it stays first as it is.
            var webWaste = _webWaste.GetRange(1, _webWaste.Count - 1);
            webWaste.InvertEntries(maximum);
            _webWaste.RemoveRange(1, webWaste.Count);
            _webWaste.AddRange(webWaste);
            Bookmarks.InspectionOffOnCollection.InvertEntries(maximum);
            foreach (var lane in _laneOffOn)
                lane.InvertEntries(maximum);
            foreach (var lane in _laneWaste)
                lane.InvertEntries(maximum);
            Workflow.InvertEntries(maximum, reverseAll);
            Inverted = !Inverted;

            log.Info("Defects data entries inverted.");
        }

        private void WasteRemovalService_OnWasteStart(int offsetRepeats, long processedLines)
        {
            m_WasteRewinderHandling.Start(offsetRepeats, Position);
        }

        /// <summary>
        /// The jump returned by Stop is applied on the next live tick; removing waste makes the
        /// data unsaved.
        /// </summary>
        private void WasteRemovalService_OnWasteStop(long processedLines)
        {
            m_Jump = m_WasteRewinderHandling.Stop(Position);
            m_UnsavedChanges = true;
        }

        // Check if we reached the next defect to highlight in case the user watcher is running.
        private bool CheckNextDefect(double pos)
        {
            // A default LaneError is never null, so this rests on its default position.
            return m_NextDefect != null && m_NextDefect.DefectPosition <= pos;
        }

        private void SetNextDefect(int activeLanes, DefectSearchTypes findAccepted)
        {
            var nextError = FindNextDefectiveRepeat(Position, activeLanes, findAccepted);
            // When there is no further defect, no next defect is held.
            m_NextDefect = nextError;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only unsubscribes when disposing; the finalizer only marks the object as disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (m_Disposed)
                return;

            if (disposing && m_WasteRemovalService != null)
            {
                m_WasteRemovalService.OnWasteStart -= WasteRemovalService_OnWasteStart;
                m_WasteRemovalService.OnWasteStop -= WasteRemovalService_OnWasteStop;
            }
            m_Disposed = true;
        }

        ~RewinderDefectsData()
        {
            Dispose(false);
        }
    }
}
