namespace ImageUI
{
    /// <summary>
    /// Which buttons of a drawing context's window can be used, handed to
    /// DrawingContext.OnButtonStateChangedAction whenever it changes. A create button stays usable
    /// while its own creation runs, so that a second press cancels it.
    /// </summary>
    public class ButtonsActiveState
    {
        public bool CanZoomOut { get; internal set; }

        public bool CreateRectangle { get; internal set; }

        public bool CreateEllipse { get; internal set; }

        public bool CreatePolygon { get; internal set; }

        public bool CreateMeasurementZoneRepeat { get; internal set; }

        public bool CreateMeasurementZoneDual { get; internal set; }

        public bool CreateMeasurementZoneMulti { get; internal set; }

        public bool SelectedShapeExists { get; internal set; }

        public bool CanDeleteShape { get; internal set; }

        /// <summary>
        /// True while every shape is selected and a drag moves them all.
        /// </summary>
        public bool MoveAllShapes { get; internal set; }

        /// <summary>
        /// Moving all shapes can be switched on or off: there are shapes and no shape is being created.
        /// </summary>
        public bool AllowMoveShapes { get; internal set; }
    }
}
