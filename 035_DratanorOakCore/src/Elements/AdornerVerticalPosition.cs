namespace Dratanor.Oak.Core.Elements;

/// <summary>
/// Where an adorner sits along the height of its adorned control. The edge positions centre it on
/// the boundary; the stretch positions span the whole height.
/// </summary>
public enum AdornerVerticalPosition
{
    TopEdge,
    Top,
    Middle,
    Bottom,
    BottomEdge,
    Stretch,
    StretchInside,
    StretchOutside
}
