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

        /// <summary>
        /// Moves the view aLines rows down the source (up when negative), e.g. by the Y
        /// registration of a repeat; on a ring it wraps round.
        /// </summary>
        public void Shift(long aLines)
        {
            TopLine = ApplyOffset(TopLine, aLines);
        }
    }
}
