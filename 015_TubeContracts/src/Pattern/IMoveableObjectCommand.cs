/*
 * A command that can also move its object to a point.
 */
using System.Drawing;

namespace TubeContracts.Pattern
{
    public interface IMoveableObjectCommand : ICommand
    {
        void Move(Point p);
    }
}
