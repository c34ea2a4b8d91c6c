using TubeSystem.Objects;

namespace TubeWpfControls.RollMap
{
    /// <summary>
    /// A lane was clicked: the lane now selected and the one that was selected before, -1 for none.
    /// </summary>
    public delegate void LaneSelectionEventHandler(int selected, int unselected);

    /// <summary>
    /// The map was frozen (true) or unfrozen (false).
    /// </summary>
    public delegate void FreezeChangedEventHandler(bool isFrozen);

    /// <summary>
    /// The freeze button was clicked; the argument is the state before the click.
    /// </summary>
    public delegate void FreezeEventHandler(bool wasFrozen);

    public delegate void DefectSelectionEventHandler(SelectedDefectEntry selectedEntry);

    public delegate void EventSelectionEventHandler(double errorPosition, int track, int eventStorageIndex, int lane, int defectStorageIndex);

    public delegate void UserWasteZoneSelectionEventHandler(nqUserWasteZone selected, nqUserWasteZone unselected);

    public delegate void UserIgnoreZoneSelectionEventHandler(nqUserIgnoreZone selected, nqUserIgnoreZone unselected);

    public delegate void ReleaseEventHandler();

    public delegate void UserWasteZoneDefinitionEventHandler(UserWasteZoneDefinitionEventArgs e);

    public delegate void UserIgnoreZoneDefinitionEventHandler(UserIgnoreZoneDefinitionEventArgs e);

    /// <summary>
    /// A zone dragged on the map: roll positions Start to Stop (Start not above Stop) over the
    /// lanes LaneStart to LaneStop, 0-based.
    /// </summary>
    public class UserIgnoreZoneDefinitionEventArgs
    {
        public double Start { get; set; }
        public double Stop { get; set; }
        public int LaneStart { get; set; }
        public int LaneStop { get; set; }
    }

    /// <summary>
    /// A waste zone dragged on the map. A web zone covers all lanes.
    /// </summary>
    public class UserWasteZoneDefinitionEventArgs : UserIgnoreZoneDefinitionEventArgs
    {
        public bool IsWebZone { get; set; }
    }
}
