namespace Dratanor.Oak.Core.Enums;

/// <summary>
/// What a clipped value axis shows of the clipping: markers, guide lines, both or nothing.
/// </summary>
[Flags]
public enum ClippingVisibility
{
    None = 0,
    Markers = 1 << 0,
    Guidlines = 1 << 1,
    MarkersAndGuidlines = Markers | Guidlines,
}
