/*
 * Reports defects of six lanes through four outputs. While percentDone is below 0.5, it writes the
 * Lane1_3 pin and shows lanes 0 to 2. From 0.5 onward, it resets Lane1_3 and shows lanes 3 to 5 on
 * the same three pins. Each call does nothing when no IO control service is registered.
 */
using JalbeNix.Signaling.Interface;
using JalbeNix.ServiceRegistry;
using TubeContracts.Hardware;
using TubeSystem;

namespace JalbeNix.Signaling.IO
{
    public class IO6LanesStrategy : IIOStrategy
    {
        public void Reset() => this.IO?.ResetIO(IOPins.Lanes);

        public void Set(double percentDone, ISignal signal)
        {
            if (percentDone < 0.5)
            {
                this.IO?.SetIO(IOPins.Lane1_3, false);
                this.SetIO(signal.LaneMask, 0);
            }
            else
            {
                this.IO?.ResetIO(IOPins.Lane1_3);
                this.SetIO(signal.LaneMask, 3);
            }
        }

        /// <summary>
        /// Checks lanes startLaneID, startLaneID+1 and startLaneID+2, writing them to Lane4_5,
        /// Lane3_6 and Lane2_7 in that order. For example, a start of 3 checks lanes 3, 4 and 5.
        /// </summary>
        private void SetIO(uint laneMask, int startLaneID)
        {
            var io = this.IO;
            if (io == null)
            {
                return;
            }

            io.SetIO(IOPins.Lane4_5, LaneMask.HasLaneDefect(laneMask, startLaneID), false);
            ++startLaneID;
            io.SetIO(IOPins.Lane3_6, LaneMask.HasLaneDefect(laneMask, startLaneID), false);
            ++startLaneID;
            io.SetIO(IOPins.Lane2_7, LaneMask.HasLaneDefect(laneMask, startLaneID), false);
        }

        private IIOControl IO => ServiceExtensions.Services[ServiceType.IOControl] as IIOControl;
    }
}
