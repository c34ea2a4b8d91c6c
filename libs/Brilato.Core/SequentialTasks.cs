using System.Collections.Concurrent;
using System.Drawing;
using Brilato.Core.SystemQueues;
using TubeContracts.Hardware;
using TubeSystem.Objects.Orders;

namespace Brilato.Core
{
    /// <summary>
    /// Kinds of the tasks a QLink viewing thread works off one after the other.
    /// </summary>
    public enum SequentialTaskType
    {
        /// <summary>
        /// The defect image buffers hold a new defect to show.
        /// </summary>
        ShowDefectImage,

        /// <summary>
        /// Wakes the viewing thread so it sees that it is to finish.
        /// </summary>
        Break,

        /// <summary>
        /// The stripe cameras delivered new stripes to inspect.
        /// </summary>
        NormalInspection,

        /// <summary>
        /// Inspection was switched on.
        /// </summary>
        InspectionStart,

        /// <summary>
        /// The lane boundaries changed; the blob filters are made anew.
        /// </summary>
        BoundaryChange,

        /// <summary>
        /// Show the last live view again.
        /// </summary>
        SpecialShowLastDefaultLiveView,

        /// <summary>
        /// Show (or teach) a defect the user selected in the defect queue.
        /// </summary>
        SpecialDefectFromDefectQueue,

        /// <summary>
        /// Go on with the defect shown from the roll map.
        /// </summary>
        SpecialRollmapDefectContinuation,

        /// <summary>
        /// The machine stopped; no stripes come for a while.
        /// </summary>
        TimeOut
    }

    /// <summary>
    /// A task for a QLink viewing thread.
    /// </summary>
    public abstract class SequentialTask
    {
        public abstract SequentialTaskType TaskType { get; }
    }

    /// <summary>
    /// Show the defect the image buffers hold now, of the roll, with the lanes of the waste mask
    /// marked as waste.
    /// </summary>
    public class ShowDefectImageTask : SequentialTask
    {
        public ShowDefectImageTask(RollTicket rollTicket, uint wasteMask)
        {
            RollTicket = rollTicket;
            WasteMask = wasteMask;
        }

        public override SequentialTaskType TaskType => SequentialTaskType.ShowDefectImage;

        public RollTicket RollTicket { get; }

        /// <summary>
        /// One bit per lane that is waste at the defect's position.
        /// </summary>
        public uint WasteMask { get; }

        /// <summary>
        /// The buffers that hold the images to show.
        /// </summary>
        public DefectImageBuffers DefectImages { get; set; }

        /// <summary>
        /// Registration quality of the defect's repeat (0 to 1).
        /// </summary>
        public double RegQuality { get; set; }

        /// <summary>
        /// Smallest rectangle round the defects, in image pixels, to zoom to.
        /// </summary>
        public Rectangle MinDefectRectangle { get; set; }
    }

    /// <summary>
    /// Does nothing; it wakes the viewing thread.
    /// </summary>
    public class BreakTask : SequentialTask
    {
        public override SequentialTaskType TaskType => SequentialTaskType.Break;
    }

    /// <summary>
    /// New stripes of the cameras (the master camera and the second one) to inspect.
    /// </summary>
    public class NormalInspectionTask : SequentialTask
    {
        public NormalInspectionTask()
        {
        }

        /// <summary>
        /// The task for a stripe entry of the camera thread's lockless ring buffer.
        /// </summary>
        public NormalInspectionTask(CamerasStripeData data)
        {
            AcquiredLines = new[] { data.Cam1.AcquiredLines, data.Cam2.AcquiredLines };
            AccumulatedLines = new[] { data.Cam1.AccumulatedLines, data.Cam2.AccumulatedLines };
            MasterCorrectionLines = new[] { data.Cam1.MasterCorrectionLines, data.Cam2.MasterCorrectionLines };
            MaxCorrectionLines = data.MaxCorrectionLines;
            Error = data.Error;
        }

        public override SequentialTaskType TaskType => SequentialTaskType.NormalInspection;

        public int[] AcquiredLines { get; set; }
        public long[] AccumulatedLines { get; set; }
        public int MaxCorrectionLines { get; set; }
        public int[] MasterCorrectionLines { get; set; }
        public EmergencyError Error { get; set; }
    }

    /// <summary>
    /// Show the defect of a defect queue entry; with Teach the defect is taught, with
    /// TargetReached the web has reached it.
    /// </summary>
    public class SpecialFromDefectQueueTask : SequentialTask
    {
        public SpecialFromDefectQueueTask(nqErrorEntry entry)
        {
            DataLinePrev = entry.datalinePrev;
            RegXPrev = entry.RegXPrev;
            DataLine = entry.dataline;
            RegX = entry.RegX;
            RegY = entry.RegY;
            RegQuality = entry.RegQuality;
            RepeatID = entry.RepeatID;
            IsSkippable = entry.IsSkippable;
        }

        public override SequentialTaskType TaskType => SequentialTaskType.SpecialDefectFromDefectQueue;

        public long DataLinePrev { get; }
        public int RegXPrev { get; }
        public long DataLine { get; }
        public int RegX { get; }
        public int RegY { get; }
        public double RegQuality { get; }
        public int RepeatID { get; }
        public bool IsSkippable { get; }
        public bool Teach { get; set; }
        public bool TargetReached { get; set; }
    }

    public class SpecialFromRollMapContinueTask : SequentialTask
    {
        public override SequentialTaskType TaskType => SequentialTaskType.SpecialRollmapDefectContinuation;
    }

    public class SpecialShowLastDefaultLiveViewTask : SequentialTask
    {
        public override SequentialTaskType TaskType => SequentialTaskType.SpecialShowLastDefaultLiveView;
    }

    public class TimeOutTask : SequentialTask
    {
        public override SequentialTaskType TaskType => SequentialTaskType.TimeOut;
    }

    /// <summary>
    /// The blob filters are made anew for the current lanes.
    /// </summary>
    public class ReinitBlobFilterTask : SequentialTask
    {
        public override SequentialTaskType TaskType => SequentialTaskType.BoundaryChange;
    }

    /// <summary>
    /// The task queues of the process.
    /// </summary>
    public static class SequentialTasks
    {
        /// <summary>
        /// Tasks of the data processing thread of the inspection, in the order given.
        /// </summary>
        public static BlockingCollection<SequentialTask> ConcurrentTasks { get; } = new BlockingCollection<SequentialTask>();

        /// <summary>
        /// Tasks of the QLink viewing thread (rewinder, workflow editor), in the order given.
        /// </summary>
        public static BlockingCollection<SequentialTask> ConcurrentTasksQLink { get; } = new BlockingCollection<SequentialTask>();
    }
}
