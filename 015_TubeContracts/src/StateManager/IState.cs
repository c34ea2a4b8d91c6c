namespace TubeContracts.StateManager
{
    /// <summary>
    /// One state of a state machine: the state it moves to and whether it may move now.
    /// </summary>
    public interface IState<T>
    {
        bool CanChange { get; }
        T Next { get; }
    }
}
