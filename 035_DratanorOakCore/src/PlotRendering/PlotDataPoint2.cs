/*
 * Holds one scatter point's primary, secondary and value numbers with its node path, style and
 * label, and checks each number once in the constructor.
 */
using Dratanor.Library;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class PlotDataPoint2 : IPlotDataPoint<ValueSpaceDefinition>
{
    public PlotDataPoint2(
        ISyntaxNodePath nodePath,
        double? primary,
        double? secondary,
        double? value,
        ScatterPlotElementStyle style,
        ChartLabel label)
    {
        this.NodePath = nodePath;
        // Each of the three numbers goes through ValidateArgument with the finite rule before it
        // is stored, in the order primary, secondary, value, and the properties are read-only
        // afterward.
        this.Primary = primary.ValidateArgument(nameof(primary), Validation.DoubleValidation.Finite);
        this.Secondary = secondary.ValidateArgument(nameof(secondary), Validation.DoubleValidation.Finite);
        this.Value = value.ValidateArgument(nameof(value), Validation.DoubleValidation.Finite);
        this.Style = style;
        this.Label = label;
    }

    public ChartLabel Label { get; }

    public ISyntaxNodePath NodePath { get; }

    public double? Primary { get; }

    public double? Secondary { get; }

    public ScatterPlotElementStyle Style { get; }

    public double? Value { get; }
}
