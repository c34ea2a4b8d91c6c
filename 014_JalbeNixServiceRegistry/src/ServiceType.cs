namespace JalbeNix.ServiceRegistry
{
    /// <summary>
    /// Keys of the registry; each value may be held by at most one service.
    /// </summary>
    public enum ServiceType
    {
        Distortion,
        DistortionUI,
        ReferenceValidation,
        Storage,
        UserIOConversion,
        RollTicketSourceInfo,
        QLinkConnect,
        AsyncEventQueue,
        SerialNumber,
        Settings,
        License,
        DefectFile,
        TicketArchiver,
        DeviceLoaderService,
        WasteRemovalDetection,
        StatusMessage,
        QLinkRewinder,
        IOControl,
        SignalOutput,
        SignalQueue,
        LaneService,
        CameraInfo,
        RollCounter,
        MVVM,
        PdfReport
    }
}
