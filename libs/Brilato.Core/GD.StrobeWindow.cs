namespace Brilato.Core
{
    /// <summary>
    /// Handler of GD.SystemProvider.StrobeWindowZoomChangedEvent.
    /// </summary>
    public delegate void StrobeWindowZoomChangedEventHandler();

    /// <summary>
    /// Handler of GD.SystemProvider.StrobeWindowChangeSuppressShowImageBufferStateEvent.
    /// </summary>
    public delegate void StrobeWindowChangeSuppressShowImageBufferStateEventHandler(bool doSuppress);

    public static partial class GD
    {
        /// <summary>
        /// The live view window (TubeScan's StrobeWindowWPF) once it is made; a WPF window, which
        /// this library does not know by type.
        /// </summary>
        public static object StrobeWindow { get; set; }
    }
}
