/*
 * Alarm output held for a time span from settings rather than over a distance. The timer base
 * class sets the pin, consumes the signals and resets the pin later.
 */
using JalbeNix.Signaling.Helpers;
using JalbeNix.Signaling.Interface;
using JalbeNix.Signaling.IO;
using JalbeNix.Signaling.Queue;
using System;
using TubeContracts.Enums;

namespace JalbeNix.Signaling.Processing
{
  internal class AlarmSignalStrategy : BaseTimerSignalStrategy
  {
    protected override TimeSpan Duration
    {
      get { return Settings.AlarmSignalDuration; }
    }

    public override double LookBackRepeats
    {
      // With no look-back, signals are handed out as soon as the camera position reaches their
      // stop position.
      get { return 0; } // always 0 in case of an alarm
    }

    public AlarmSignalStrategy(SignalTypes types, ISignalQueue queue, IIOStrategy pin) : base (types,queue,pin) { }
    internal AlarmSignalStrategy(ISingleShotTimer timer, SignalTypes types, ISignalQueueInternal queue, IIOStrategy pin) : base(timer, types, queue, pin) { }
  }
}
