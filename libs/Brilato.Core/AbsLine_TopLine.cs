namespace Brilato.Core
{
    /// <summary>
    /// A line of the stripe cameras: absolute (counted since the start) and as the top line in
    /// the striped ring buffer.
    /// </summary>
    public struct AbsLine_TopLine
    {
        public long AbsLine;
        public int TopLine;
    }
}
