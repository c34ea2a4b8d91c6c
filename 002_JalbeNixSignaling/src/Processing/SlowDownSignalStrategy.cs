/*
 * Distance strategy that looks back by the final-stop, slow-down and camera-to-target distances
 * together, and holds the pin over the slow-down distance itself.
 */
using JalbeNix.Signaling.Interface;
using JalbeNix.Signaling.IO;
using JalbeNix.Signaling.Signals;
using TubeContracts.Enums;

namespace JalbeNix.Signaling.Processing
{
  internal class SlowDownSignalStrategy : BaseDistanceSignalStrategy
  {
    public SlowDownSignalStrategy(SignalTypes types, ISignalQueue queue, IIOStrategy pin) : base(types, queue, pin) { }

    protected internal override double LookBackRepeatsDistance
    {
      get { return this.Settings.FinalStopDistanceRepeats + this.Settings.SlowDownDistanceRepeats + this.Settings.DistanceToTargetRepeats; }
    }

    protected override double DurationDistance
    {
      get { return this.Settings.SlowDownDistanceRepeats; }
    }
  }
}
