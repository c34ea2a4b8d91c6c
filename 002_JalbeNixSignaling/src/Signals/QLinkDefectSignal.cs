/*
 * Adds the rewinder sync offset to the stop position when settings are available.
 */
namespace JalbeNix.Signaling.Signals
{
  internal class QLinkDefectSignal : InspectionSignal
  {
    public QLinkDefectSignal(int repeat, int image)
      : base(repeat, image)
    {
      if (Settings != null)
        this.StopPosition += (double) Settings.RewinderSyncOffsetRepeats;
    }
  }
}
