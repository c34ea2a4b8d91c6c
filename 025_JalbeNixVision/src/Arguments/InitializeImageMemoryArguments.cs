/*
 * Empty class with no members, so its instances carry no data.
 */
namespace JalbeNix.Vision.Arguments
{
    public class InitializeImageMemoryArguments
    {
    }
}
