namespace Dratanor.Oak.Core.Elements;

/// <summary>
/// Where an adorner sits across its adorned control. The edge positions centre it on the
/// boundary; the stretch positions span the whole width.
/// </summary>
public enum AdornerHorizontalPosition
{
    LeftEdge,
    Left,
    Center,
    Right,
    RightEdge,
    Stretch,
    StretchInside,
    StretchOutside
}
