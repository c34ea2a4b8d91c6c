namespace TubeWpfControls.RollMap
{
  /// <summary>
  /// 20170506 To support the DefectStorageIndex in the Defect
  /// </summary>
  public class nqLaneError
  {
    /// <summary>
    /// Position on the web, in the units Position advances in.
    /// </summary>
    public double DefectPosition;
    public int DefectStorageIndex;
    public int EventStorageIndex;
  }
}
