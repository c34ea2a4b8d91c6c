/*
 * Sets, switches or resets lane outputs, taking the lanes as a uint bit mask.
 */
namespace TubeContracts.Hardware
{
    public interface ISignalOutputStrategy
    {
        void SetIO(uint laneMask);
        void SwitchIO(uint laneMask);
        bool ResetIO(bool doRefresh);
    }
}
