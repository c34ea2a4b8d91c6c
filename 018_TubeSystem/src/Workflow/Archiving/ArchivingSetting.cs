using System;

namespace TubeSystem.Workflow.Archiving
{
    /// <summary>
    /// What happens to rolls in one state, and when.
    /// </summary>
    public enum ArchivingMode
    {
        None,
        Delete,
        Move,
        Enqueue
    }

    /// <summary>
    /// Archiving rule of one roll state: the action, its destination folder and the time after
    /// entering the state; UInt32.MaxValue seconds means never.
    /// </summary>
    public class ArchivingSetting
    {
        public ArchivingMode Mode { get; set; } = ArchivingMode.None;

        public string DestinationFolder { get; set; } = string.Empty;

        public uint ArchiveAfterSeconds { get; set; } = UInt32.MaxValue;
    }
}
