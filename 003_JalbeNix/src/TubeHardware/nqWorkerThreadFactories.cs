using System;
using System.Threading;

namespace TubeHardware
{
    /// <summary>
    /// Makes the threads that reset the system when a job loads; each runs its continuation when
    /// the reset is done (on the same thread, with the creating thread's context).
    /// </summary>
    public sealed class nqSystemResetThreadFactory : nqThreadFactory
    {
        public static nqSystemResetThreadFactory Instance { get; } = new nqSystemResetThreadFactory();

        private nqSystemResetThreadFactory()
        {
        }

        protected override string ThreadName => "SystemResetThread";

        public nqThread CreateThread(Action<int> body, Action<int> continuation)
        {
            SynchronizationContext context = SynchronizationContext.Current;
            return CreateThread(id =>
            {
                body(id);
                SynchronizationContext.SetSynchronizationContext(context);
                continuation(id);
            });
        }
    }

    /// <summary>
    /// Makes threads that compute a result from an input and hand it to a store method.
    /// </summary>
    public abstract class nqResultThreadFactory : nqThreadFactory
    {
        /// <summary>
        /// A new, not yet started thread that runs body with input and gives its result to store.
        /// </summary>
        public nqThread CreateThread<T>(Func<int, object, T> body, object input, Action<int, T> store)
        {
            return CreateThread(id => store(id, body(id, input)));
        }
    }

    /// <summary>
    /// Makes the threads that generate the min/max templates and inspection zones of the coarse
    /// inspection.
    /// </summary>
    public sealed class nqCoarseInspectionGenerateMinMaxImagesAndInspectionZonesThreadFactory : nqResultThreadFactory
    {
        public static nqCoarseInspectionGenerateMinMaxImagesAndInspectionZonesThreadFactory Instance { get; } = new nqCoarseInspectionGenerateMinMaxImagesAndInspectionZonesThreadFactory();

        private nqCoarseInspectionGenerateMinMaxImagesAndInspectionZonesThreadFactory()
        {
        }

        protected override string ThreadName => "CoarseInspectionTemplateThread";
    }

    /// <summary>
    /// Makes the threads that generate the min/max templates and inspection zones of the fine
    /// inspection.
    /// </summary>
    public sealed class nqFineInspectionGenerateMinMaxImagesAndInspectionZonesThreadFactory : nqResultThreadFactory
    {
        public static nqFineInspectionGenerateMinMaxImagesAndInspectionZonesThreadFactory Instance { get; } = new nqFineInspectionGenerateMinMaxImagesAndInspectionZonesThreadFactory();

        private nqFineInspectionGenerateMinMaxImagesAndInspectionZonesThreadFactory()
        {
        }

        protected override string ThreadName => "FineInspectionTemplateThread";
    }
}
