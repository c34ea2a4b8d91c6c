namespace TubeSystem.Objects
{
    /// <summary>
    /// Reads the roll counter totals that DefectsData.GetAllMachineCounters reports.
    /// </summary>
    public delegate void ReadAllMachineCountersDelegate(out int aRepeatCounterTotal, out int aLabelCounterTotal, out int aGoodLabelCounterTotal, out int aDefectiveLabelCounterTotal, out int aGoodRepeatCounterTotal, out int aDefectiveRepeatCounterTotal);
}
