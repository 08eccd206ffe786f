using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// Same as <see cref="LabelMapElement"/> but for an alternative 
/// placement. Update the Bounds based on the anchoring of this instance.
/// </summary>
public record LabelMapElementAlternatePosition(
    Rectangle Bounds,
    LabelAnchoring LabelAnchoring)
{
}
