/*
 * Distance strategy that looks back by the camera-to-defect distance and holds the pin for the
 * configured signal duration, both in repeats.
 */
using JalbeNix.Signaling.Interface;
using JalbeNix.Signaling.IO;
using JalbeNix.Signaling.Signals;
using TubeContracts.Enums;

namespace JalbeNix.Signaling.Processing
{
  internal class DefectFoundSignalStrategy : BaseDistanceSignalStrategy
  {
    public DefectFoundSignalStrategy(SignalTypes types, ISignalQueue queue, IIOStrategy pin)
      : base(types, queue, pin) { }

    protected internal override double LookBackRepeatsDistance
    {
      get { return this.Settings.DistanceToDefectRepeats; }
    }

    protected override double DurationDistance
    {
      get { return this.Settings.SignalDurationRepeats; }
    }
  }
}
