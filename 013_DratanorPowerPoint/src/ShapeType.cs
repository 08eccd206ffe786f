/*
 * Lists the kinds of shape with the numeric values the host uses, so a value read from the host
 * can be cast to this enum directly.
 */
namespace Dratanor.PowerPoint
{
    /// <summary>
    /// The kind of a shape, numbered as the host numbers them.
    /// </summary>
    public enum ShapeType
    {
        /// <summary>
        /// The only negative value; no member has 0, so a default ShapeType value names no member.
        /// </summary>
        Mixed = -2,
        AutoShape = 1,
        Callout = 2,
        Chart = 3,
        Comment = 4,
        Freeform = 5,
        Group = 6,
        EmbeddedOLEObject = 7,
        FormControl = 8,
        Line = 9,
        LinkedOLEObject = 10,
        LinkedPicture = 11,
        OLEControlObject = 12,
        Picture = 13,
        Placeholder = 14,
        TextEffect = 15,
        Media = 16,
        TextBox = 17,
        ScriptAnchor = 18,
        Table = 19,
        Canvas = 20,
        Diagram = 21,
        Ink = 22,
        InkComment = 23,
        SmartArt = 24,
        Slicer = 25,
        WebVideo = 26,
        ContentApp = 27,
        Graphic = 28,
        LinkedGraphic = 29,
        Model3D = 30,
        LinkedModel3D = 31
    }
}
