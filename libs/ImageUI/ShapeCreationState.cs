namespace ImageUI
{
    /// <summary>
    /// What a press on the image of a drawing context does: select and move shapes (Normal, which
    /// the measurement tool calls Nothing), or create a shape of the given kind.
    /// </summary>
    public enum ShapeCreationState
    {
        Normal,
        Rectangle,
        Ellipse,
        Polygon,
        AddMeasurementZoneRepeat,
        AddMeasurementZoneDual,
        AddMeasurementZoneMulti,
        Nothing = Normal
    }
}
