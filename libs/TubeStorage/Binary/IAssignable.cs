namespace TubeStorage.Binary
{
    /// <summary>
    /// An object that can take over the values of another object of its kind.
    /// </summary>
    public interface IAssignable
    {
        /// <summary>
        /// Copies the values of <paramref name="from"/> into this object.
        /// </summary>
        void AssignFrom(IAssignable from);
    }
}
