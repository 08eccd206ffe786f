using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// A chart label and the bounds it is placed in.
/// </summary>
public sealed record PositionableLabelPoint(ChartLabelElement Element, Rectangle Bounds);
