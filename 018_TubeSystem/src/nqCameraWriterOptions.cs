/*
 * Bit flags for recording choices, combined with bitwise OR.
 */
using System;

namespace TubeSystem
{
    [Flags]
    public enum nqCameraWriterOptions
    {
        cwoRecordAll = 1 << 0,
        cwoRecordWithAnyLedCode = 1 << 1,
        cwoRecordWithBadLedCode = 1 << 2,
    }
}
