namespace ImageUI
{
    /// <summary>
    /// What the measurement tool has selected: nothing, a zone as a whole (the line between the
    /// reticles of a dual zone), or one reticle of a zone.
    /// </summary>
    public enum MeasurementZoneSelectionState
    {
        Nothing = 0,
        SelectedZone = 1,
        SelectedReticle = 2
    }
}
