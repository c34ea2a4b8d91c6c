/*
 * Time-based output. When signals are due, the pin is set at once from the first one, every signal
 * passed in is consumed, and a single-shot timer resets the pin after Duration.
 */
using System;
using System.Timers;
using JalbeNix.Signaling.Helpers;
using JalbeNix.Signaling.Interface;
using JalbeNix.Signaling.IO;
using JalbeNix.Signaling.Queue;
using JalbeNix.Signaling.Signals;
using TubeContracts.Enums;

namespace JalbeNix.Signaling.Processing
{
  internal abstract class BaseTimerSignalStrategy : BaseSignalStrategy
  {
    private ISingleShotTimer m_timer;

    protected abstract TimeSpan Duration { get; }

    internal BaseTimerSignalStrategy(ISingleShotTimer timer, SignalTypes types, ISignalQueue queue, IIOStrategy pin) : base (types, queue, pin)
    {
      m_timer = timer;
      // The pin is reset only from the timer's Elapsed event, never from ProcessSignals.
      m_timer.Elapsed += OnTimer;
    }

    public BaseTimerSignalStrategy(SignalTypes types, ISignalQueue queue, IIOStrategy pin) : this(new SingleShotTimer(), types, queue, pin) { }

    internal void OnTimer(object sender, ElapsedEventArgs e)
    {
      Pin.Reset();
    }

    public override void ProcessSignals(double currentPosition, InspectionSignal[] signals)
    {
      // Empty input leaves both the pin and the timer untouched, so an output that is already on
      // keeps its timeout.
      if (signals.Length == 0)
        return;

      Pin.Set(0, signals[0]);

      foreach (InspectionSignal s in signals)
        SetConsumed(s);

      m_timer.Fire(Duration);
    }
  }
}
