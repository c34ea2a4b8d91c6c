/*
 * A range given by Start, Stop and Length, all read-only integers.
 */
namespace TubeContracts.Inspection.RollCounter
{
    public interface IInterval
    {
        int Start { get; }
        int Stop { get; }
        int Length { get; }
    }
}
