/*
 * Output held while the target position moves through a window that starts at a signal's stop
 * position; the output is reset otherwise. Subclasses supply the look-back and the window length,
 * both in repeats.
 */
using JalbeNix.Signaling.Interface;
using JalbeNix.Signaling.IO;
using JalbeNix.Signaling.Signals;
using TubeContracts.Enums;

namespace JalbeNix.Signaling.Processing
{
  internal abstract class BaseDistanceSignalStrategy : BaseSignalStrategy
  {
    protected internal abstract double LookBackRepeatsDistance { get; }

    protected abstract double DurationDistance { get; }

    public sealed override double LookBackRepeats
    {
      // One line height is taken off the look-back here, and ProcessSignals adds it back when it
      // judges whether a signal has expired or is not yet reached.
      get { return LookBackRepeatsDistance - this.Settings.LineHeightRepeats; }
    }

    public BaseDistanceSignalStrategy(SignalTypes types, ISignalQueue queue, IIOStrategy pin) : base(types, queue, pin) { }

    public override void ProcessSignals(double currentPosition, InspectionSignal[] signals)
    {
      if (signals.Length == 0)
      {
        Pin.Reset();
        return;
      }

      ConsumeDuplicates(signals);
      bool set = false;

      double signalDuration = this.DurationDistance;
      double taggedRepeatsDistance = signalDuration + this.Settings.LineHeightRepeats;
      int firstNotExpired = 0;

      for (int cnt = signals.Length - 1; cnt >= 0; cnt--)
      {
        InspectionSignal signal = signals[cnt];

        // A signal expires once the target passes its stop position plus the window plus one line
        // height. For example, stop 10, duration 2 and line height 0.1 expire it past 12.1.
        if (!WasConsumed(signal) && signal.StopPosition + taggedRepeatsDistance < currentPosition)
        {
          SetConsumed(signal);
          set = true;
        }

        // A signal not yet reached within one line height also keeps the pin off. The loop runs
        // from the last index down, so every signal below the lowest such index is consumed at the
        // next step.
        if (!WasConsumed(signal) && signal.StopPosition + this.Settings.LineHeightRepeats > currentPosition)
        {
          set = true;
          firstNotExpired = cnt;
        }

        if (cnt < firstNotExpired)
          SetConsumed(signal);
      }

      if (set)
      {
        Pin.Reset();
        return;
      }

      InspectionSignal activeSignal = signals[0];

      // The value passed to Set is the fraction of the window covered. For example, stop 10,
      // duration 2 and target 11 give 1 - (10 + 2 - 11) / 2 = 0.5.
      Pin.Set(1.0 - ((activeSignal.StopPosition + signalDuration - currentPosition) / signalDuration), activeSignal);
    }
  }
}
