/*
 * Sets the Defect pin on every Set, whatever the progress or signal, and clears it on Reset.
 * Without an IO service it does nothing.
 */
using JalbeNix.Signaling.Interface;
using JalbeNix.ServiceRegistry;
using TubeContracts.Hardware;

namespace JalbeNix.Signaling.IO
{
    public class IODefectStrategy : IIOStrategy
    {
        public void Reset() => this.IO?.ResetIO(IOPins.Defect);

        public void Set(double percentDone, ISignal signal) => this.IO?.SetIO(IOPins.Defect);

        private IIOControl IO => ServiceExtensions.Services[ServiceType.IOControl] as IIOControl;
    }
}
