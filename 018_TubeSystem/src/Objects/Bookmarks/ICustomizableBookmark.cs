using System;
using System.ComponentModel;
using System.IO;

namespace TubeSystem.Objects.Bookmarks
{
    /// <summary>
    /// Kinds of bookmarks set on the roll map; the description is the text shown.
    /// </summary>
    public enum CustomizableBookmarkType
    {
        [Description("Machine stop")]
        MachineStop,
        [Description("Machine start")]
        MachineStart,
        [Description("Reference image")]
        ReferenceImage,
        [Description("Teached")]
        Teached,
        [Description("Camera error")]
        CameraError,
        [Description("Reference changed")]
        ChangedTake,

        // The names the main window uses for the kinds above.
        Stop = MachineStop,
        Reference = ReferenceImage,
        LEARNED_DEFECT = Teached
    }

    /// <summary>
    /// A bookmark at one repeat of the roll, written to the bookmark file in its own binary form.
    /// </summary>
    public interface ICustomizableBookmark
    {
        CustomizableBookmarkType Type { get; }
        int RepeatNumber { get; }
        DateTime CreationDate { get; }
        void BinaryRead(BinaryReader reader);
        void BinaryWrite(BinaryWriter writer);
    }
}
