namespace TubeWpfControls
{
    /// <summary>
    /// A message window the status message service opens, changes and closes by its handle.
    /// </summary>
    public interface IMessageWindow
    {
        string Message { get; set; }
        void Show();
        void Close();
    }
}
