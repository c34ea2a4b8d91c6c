/*
 * An Id and a ParentId, shared by measurements and reticles.
 */
namespace TubeContracts.Inspection
{
    public interface IShapeData
    {
        int Id { get; set; }
        int ParentId { get; set; }
    }
}
