namespace TubeContracts.Configuration
{
    /// <summary>
    /// How the machine treats a web that is rewound: a plain machine (the web runs out), a
    /// rewinder that runs the web back in, or the reverse running detected by the system itself,
    /// which then drives the reverse signal on the defect output.
    /// </summary>
    public enum RewindHandling
    {
        None,
        Rewinder,
        ReverseDetection,

        // Other names the windows use for the modes above.
        RewindOut = None,
        RewindIn = Rewinder,
        AutomaticRewinderDetection = ReverseDetection,
        SignalOutput = ReverseDetection,
        InternalBrilato = ReverseDetection
    }
}
