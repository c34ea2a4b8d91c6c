/*
 * Sets or clears Skipped on the signals GetSignals returns for one repeat, using its default count
 * of one.
 */
namespace JalbeNix.Signaling.Interface
{
    public static class ISignalQueueExtensions
    {
        public static void Skip(this ISignalQueue me, int repeat, bool skip)
        {
            foreach (ISignal signal in me.GetSignals(repeat))
            {
                signal.Skipped = skip;
            }
        }
    }
}
