namespace TubeSystem.CameraLiveStream
{
    /// <summary>
    /// Which stripes the simulation stream recorder writes, by the sync-LED code the traversing
    /// (EagleView) camera reads: all; only with a good code; with any code (a nonzero one, the
    /// settings window's "any existing LED code"); only with a wrong code.
    /// </summary>
    public enum nqCameraWriterEaVOptions
    {
        SaveAll,
        SaveOnlyIfGoodLedCode,
        SaveIfNoSyncLedPresent,
        SaveWhenLedCodeWrong
    }
}
