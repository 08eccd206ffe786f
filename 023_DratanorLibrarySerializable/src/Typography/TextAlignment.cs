namespace Dratanor.Library.Serializable.Typography;

/// <summary>
/// Horizontal alignment of text; None leaves it to the surrounding style.
/// </summary>
public enum TextAlignment
{
    None = 0,
    Left = 1,
    Center = 2,
    Right = 3,
    Justify = 4,
    Justified = Justify
}
