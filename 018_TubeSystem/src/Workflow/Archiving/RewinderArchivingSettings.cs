/*
 * Fixed rewinder archiving rules: finished rolls are deleted after one day (86400 s), rolls in any
 * other state after seven days (604800 s). The indexer bypasses the stored dictionary, so these
 * values cannot be changed through it.
 */
using System;

using TubeSystem.Objects.Orders;

namespace TubeSystem.Workflow.Archiving
{
    class RewinderArchivingSettings : ArchivingSettings
    {
        private ArchivingSetting rewinderArchiving = new ArchivingSetting()
        {
            ArchiveAfterSeconds = (uint)TimeSpan.FromDays(1).TotalSeconds,
            Mode = ArchivingMode.Delete
        };

        private ArchivingSetting rewinderErrorSetting = new ArchivingSetting()
        {
            ArchiveAfterSeconds = (uint)TimeSpan.FromDays(7).TotalSeconds,
            Mode = ArchivingMode.Delete
        };

        public override ArchivingSetting this[RollState index]
        {
            get
            {
                switch (index)
                {
                    case RollState.Finished:
                        return rewinderArchiving;
                    default:
                        return rewinderErrorSetting;
                }
            }
        }
    }
}
