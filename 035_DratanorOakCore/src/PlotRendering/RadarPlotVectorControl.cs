/*
 * Lets plot layout arrange a radar vector by handing the work to a plot vector component. Create
 * pairs a vector with a new RadarPlotComponent.
 */
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering.Components;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class RadarPlotVectorControl : IArrangablePlotVectorControl<RadarPlotVector>
{
    public IPlotVector PlotVector
    {
        get => _plotVector;
    }

    public static RadarPlotVectorControl Create(RadarPlotVector vector)
    {
        return new RadarPlotVectorControl(vector, new RadarPlotComponent());
    }

    public RadarPlotVectorControl(RadarPlotVector plotVector, IPlotVectorComponent component)
    {
        // Both dependencies are required, so a null fails at construction rather than later during
        // arrangement.
        _plotVector = plotVector ?? throw new ArgumentNullException(nameof(plotVector));
        _component = component ?? throw new ArgumentNullException(nameof(component));
    }

    public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
    {
        return _component.Arrange(plotPackage, vectorPackage);
    }

    public SpacingData Measure(IPlotSpaceDefinition definition)
    {
        // Reports empty spacing, so measuring reserves no extra room for this vector.
        return SpacingData.Empty;
    }

    private readonly IPlotVectorComponent _component;

    private readonly RadarPlotVector _plotVector;
}
