/*
 * Binds a value-space plot vector to the component that arranges it. Create chooses the component
 * from the vector's plot kind. Arrange forwards straight to that component, and Measure reserves
 * no spacing.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering.Components;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class ValueSpacePlotVectorControl : IArrangablePlotVectorControl<ValueSpaceVector>
{
    public static ValueSpacePlotVectorControl Create(ValueSpaceVector valueSpace)
    {
        return new ValueSpacePlotVectorControl(valueSpace, GetPlotComponent(valueSpace.PlotKind));
    }

    /// <summary>
    /// Both arguments are required; null throws before the control is usable.
    /// </summary>
    public ValueSpacePlotVectorControl(ValueSpaceVector plotVector, IPlotVectorComponent component)
    {
        _plotVector = plotVector ?? throw new ArgumentNullException(nameof(plotVector));
        _component = component ?? throw new ArgumentNullException(nameof(component));
    }

    private readonly IPlotVectorComponent _component;
    private readonly ValueSpaceVector _plotVector;

    public IPlotVectorComponent Component => _component;
    public IPlotVector PlotVector => _plotVector;

    private static IPlotVectorComponent GetPlotComponent(PlotKind plotKind)
    {
        // Scatter is the only plot kind supported; any other kind throws NotSupportedException
        // from Create.
        return plotKind switch
        {
            PlotKind.Scatter => new ScatterPlotComponent(),
            _ => throw new NotSupportedException($"Unrecognized plot kind: [{plotKind}]")
        };
    }

    public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
    {
        return _component.Arrange(plotPackage, vectorPackage);
    }

    public SpacingData Measure(IPlotSpaceDefinition definition)
    {
        return SpacingData.Empty;
    }
}
