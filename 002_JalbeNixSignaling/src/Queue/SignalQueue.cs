using System;
using System.Collections.Generic;
using System.Linq;
using JalbeNix.Signaling.Interface;
using JalbeNix.ServiceRegistry;
using TubeContracts.Enums;
using JalbeNix.Signaling.Signals;

namespace JalbeNix.Signaling.Queue
{
  internal class SignalQueue : ISignalQueueInternal, ISignalQueue, IService
  {
    /// <summary>
    /// Ordered by StopPosition and then ID, and GetSignals depends on this order to stop early.
    /// </summary>
    internal SortedSet<InspectionSignal> m_set = new SortedSet<InspectionSignal>(new SignalComparer());

    internal uint m_registeredConsumers = 0;

    public int Count { get { return m_set.Count; } }

    public ServiceType ServiceType { get { return ServiceType.Queue; } }

    private object m_lock = new object();

    public SignalQueue()
    {
      ServiceExtensions.Register(this);
    }

    public void Add(ISignal signal)
    {
      lock (m_lock)
        m_set.Add(signal as InspectionSignal);
    }

    public void Remove(double to)
    {
      lock (m_lock)
        m_set.RemoveWhere(x => x.StopPosition <= to);
    }

    public void Remove(SignalTypes types)
    {
      lock (m_lock)
        m_set.RemoveWhere(x => x.Types.HasFlag(types));
    }

    public void RemoveConsumed()
    {
      lock (m_lock)
        m_set.RemoveWhere(x => x.WasConsumed(m_registeredConsumers));
    }

    public void RemoveAll()
    {
      lock (m_lock)
        m_set.Clear();
    }

    public InspectionSignal[] GetSignals(double currentTargetRepeat, uint consumer)
    {
      List<InspectionSignal> result = new List<InspectionSignal>();

      lock (m_lock)
        foreach (InspectionSignal s in m_set)
        {
          // The set is sorted by StopPosition, so no later entry can be due.
          if (s.StopPosition > currentTargetRepeat)
            break; // no further signals possible

          if (!s.WasConsumed(consumer))
            if (s.Skipped)
              s.SetConsumed(consumer);
            else
              result.Add(s);
        }

      return result.ToArray();
    }

    public ISignal[] GetSignals(int repeat, int count)
    {
      // A positive count looks forward over the repeats [repeat, repeat+count). A negative count
      // looks back over (repeat+count, repeat], newest first. A zero count returns nothing.
      lock (m_lock)
        return (count > 0
          ? m_set.Where(x => x.Repeat >= repeat && x.Repeat < repeat + count).OrderBy(x => x.SignalPosition)
          : m_set.Where(x => x.Repeat > repeat + count && !(x.Repeat > repeat)).OrderByDescending(x => x.SignalPosition))
          .ToArray();
    }

    public uint RegisterConsumer()
    {
      lock (m_lock)
      {
        // Each consumer gets one bit, and at most 32 can be registered before the call throws.
        uint i = 1; // flag
        for (int cnt = 0; cnt < 32 /* assume never more then 32 consumers*/; cnt++)
        {
          if ((m_registeredConsumers & (i << (cnt))) == 0)
          {
            m_registeredConsumers |= (i << (cnt));
            return (i << (cnt));
          }
        }
      }
      throw new InvalidOperationException("All outputs already occupied");
    }

    public void UnregisterConsumer(uint flag)
    {
      lock (m_lock)
      {
        // Clears the bit on existing signals as well, so that a consumer registered later with the
        // same bit does not see them as already consumed.
        m_registeredConsumers &= ~flag;
        foreach (var signal in m_set)
          signal.ResetConsumed(flag);
      }
    }

    public ISignal CreateSignal(int repeat, int image, SignalTypes types)
    {
      return SignalFactory.CreateSignal(repeat, image, types);
    }

    /// <summary>
    /// Its stop position lies before every repeat, so the next look for due signals hands it out.
    /// </summary>
    public ISignal CreateImmediateSignal(SignalTypes types)
    {
      var signal = (InspectionSignal)SignalFactory.CreateSignal(0, 1, types);
      signal.StopPosition = double.MinValue;
      return signal;
    }
  }

  internal class SignalComparer : IComparer<ISignal>
  {
    //Compare 'x' and 'y' and return a value indicating whether 'x' is less than, 
    //equal to, or greater than 'y'. Returns less than 0 if 'x' is less than 'y'
    //, 0 if they are equal, or greater than 0 if 'x' is greater than 'y'.
    public int Compare(ISignal x, ISignal y)
    {
      if (x.StopPosition < y.StopPosition)
        return -1;
      if (x.StopPosition > y.StopPosition)
        return 1;
      // The ID tie-break keeps signals with equal positions from being treated as duplicates by
      // the SortedSet; differences stay small as long as the IDs do not wrap.
      return x.ID - y.ID; // in case we have multiple signals on multiple lanes with exactly the same StopPosition
    }
  }
}
