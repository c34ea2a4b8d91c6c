/*
 * Drawing tools of the zone editor. Contour is a second name for ContourLines.
 */
namespace TubeContracts.Enums
{
    public enum ZoneEditorDrawingMode
    {
        ContourLines,
        MagicWand,
        Eraser,
        Pen,
        Rectangle,
        Ellipse,
        Polygon,
        Drag,
        Contour = ContourLines
    }
}
