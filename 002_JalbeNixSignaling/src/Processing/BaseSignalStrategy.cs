/*
 * Common base for output strategies. At construction each instance registers as a queue consumer
 * and keeps the returned bit, which it uses to mark the signals it has handled. It reads the queue
 * settings from the registry and drives its output through an IO strategy, while subclasses decide
 * in ProcessSignals when to set or reset the pin.
 */
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.Signaling.Interface;
using JalbeNix.Signaling.IO;
using JalbeNix.Signaling.Queue;
using JalbeNix.Signaling.Signals;
using TubeContracts.Enums;

namespace JalbeNix.Signaling.Processing
{
  internal abstract class BaseSignalStrategy : ISignalStrategy
  {
    private ISignalQueueInternal m_queue;

    private readonly uint m_consumerID;
    public uint ConsumerID { get { return m_consumerID; } }

    protected ISignalQueueSettings Settings
    {
      get;
      // The settings object is looked up once, when the instance is built.
      private set;
    } = (ServiceExtensions.Services[ServiceType.SettingsHandler] as ISettingsService)[SettingsType.SignalQueue] as ISignalQueueSettings;

    protected IIOStrategy Pin
    {
      get;
      private set;
    }

    public SignalTypes ConsumingSignalTypes
    {
      get;
      protected set;
    }

    public abstract double LookBackRepeats { get; }

    public BaseSignalStrategy(SignalTypes types, ISignalQueue queue, IIOStrategy pin)
    {
      this.ConsumingSignalTypes = types;
      // The queue must implement ISignalQueueInternal, because consumer registration below goes
      // through that interface.
      this.m_queue = queue as ISignalQueueInternal;
      this.Pin = pin;

      // The consumer ID is a single bit, so SetConsumed and WasConsumed touch only this strategy's
      // bit in each signal's shared mask.
      m_consumerID = m_queue.RegisterConsumer();
    }

    /// <summary>
    /// signals with the same defect position and lanemask shall be merged
    /// the probability that duplicate defects come in the same time are very high
    /// </summary>
    /// <param name="signals">are supposed to be sorted by StopPosition</param>
    internal void ConsumeDuplicates(InspectionSignal[] signals)
    {
      // Only entries with the same stop position as the first one are marked, and the scan stops
      // at the first different position. For stops 5, 5, 5, 7, entries 1 and 2 are consumed and
      // entry 0 is kept. The lane mask is not compared.
      if (signals.Length > 1)
      {
        double stopPosition = signals[0].StopPosition;

        for (int cnt = 1; cnt < signals.Length; cnt++)
        {
          InspectionSignal signal = signals[cnt];

          if (signal.StopPosition != stopPosition)
            break;

          signal.SetConsumed(m_consumerID);
        }
      }
    }

    internal void SetConsumed(InspectionSignal s)
    {
      s.SetConsumed(m_consumerID);
    }

    internal bool WasConsumed(InspectionSignal s)
    {
      return s.WasConsumed(m_consumerID);
    }

    public abstract void ProcessSignals(double currentPosition, InspectionSignal[] signals);

    public void Reset()
    {
      Pin.Reset();
    }
  }
}
