/*
 * Read-only view of a user's name and age, implemented by User.
 */
namespace RemotableObjects.WcfService.Interface
{
    public interface IUser
    {
        string Name { get; }

        double Age { get; }
   }
}
