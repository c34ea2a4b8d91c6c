using TubeSystem.StateManager.Production;

namespace RemotableObjects.WcfService.Implementation
{
    /// <summary>
    /// Reads the machine state and the roll counter totals the data service reports
    /// (TubeScanMain.DefectsData_ReadAllMachineCounters answers it).
    /// </summary>
    public delegate void ReadAllMachineCountersAndStateDelegate(out bool machineStopped, out ProductionStateId aCurrentProductionState, out int aRepeatCounterTotal, out int aLabelCounterTotal, out int aGoodLabelCounterTotal, out int aDefectiveLabelCounterTotal, out int aGoodRepeatCounterTotal, out int aDefectiveRepeatCounterTotal);
}
