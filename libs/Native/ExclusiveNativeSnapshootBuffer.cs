namespace Native
{
    /// <summary>
    /// Rows of another buffer seen in place, e.g. one repeat in the camera ring buffer: made by
    /// ExclusiveNativeBuffer.CreateCircularSnapShot, it shares that buffer's memory and lock,
    /// counts its rows from its own TopLine and frees nothing on Dispose.
    /// </summary>
    public class ExclusiveNativeSnapshootBuffer : ExclusiveNativeBuffer
    {
        internal ExclusiveNativeSnapshootBuffer(ExclusiveNativeBuffer aSource, long aTopLine, int aRows)
            : base(aSource, aTopLine, aRows)
        {
        }
    }
}
