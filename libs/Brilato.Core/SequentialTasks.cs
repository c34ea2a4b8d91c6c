using System.Collections.Concurrent;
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
        Break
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
    }

    /// <summary>
    /// Does nothing; it wakes the viewing thread.
    /// </summary>
    public class BreakTask : SequentialTask
    {
        public override SequentialTaskType TaskType => SequentialTaskType.Break;
    }

    /// <summary>
    /// The task queues of the process.
    /// </summary>
    public static class SequentialTasks
    {
        /// <summary>
        /// Tasks of the QLink viewing thread (rewinder, workflow editor), in the order given.
        /// </summary>
        public static BlockingCollection<SequentialTask> ConcurrentTasksQLink { get; } = new BlockingCollection<SequentialTask>();
    }
}
