using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.Labeling;

/// <summary>
/// Defines a boundary and constraints for label.
/// </summary>
public sealed record LabelBoundary(
    Rectangle Bounds,
    double? WidthConstraint)
{

    /// <summary>
    /// A null WidthConstraint means no width limit.
    /// </summary>
    public static LabelBoundary Default(Rectangle bounds) => new(bounds, null);


    /// <summary>
    /// Only Bounds moves; WidthConstraint is kept because a shift does not change available width.
    /// </summary>
    public LabelBoundary Offset(double offsetX, double offsetY) => this with {
        Bounds = Bounds.Offset(offsetX, offsetY)
    };
}
