/*
 * Records a series border thickness for one customization target. The value is pushed onto the
 * BorderThickness property of a plot's static style, which then rebuilds the style and the plot.
 * Plot definitions without a static style pass through unchanged.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

public sealed class SetSeriesBorderThicknessProcess : IProcess<IPlotDefinition, IPlotDefinition>
{
    private readonly IStaticCustomizationTarget _target;
    private readonly double _thickness;

    public SetSeriesBorderThicknessProcess(double thickness, IStaticCustomizationTarget target)
    {
        _thickness = thickness;
        // The thickness is not range-checked, so zero or negative values are stored as given. Only
        // the target is checked for null.
        _target = target ?? throw new ArgumentNullException(nameof(target));
    }

    public IPlotDefinition Resolve(IPlotDefinition input)
    {
        if (input is not IStaticStylePlotDefinition plot) return input;

        return plot.Style.BorderThickness.Push(new StaticCustomization<double>(_target, _thickness))
            .Pipe(plot.Style.WithBorderThickness)
            .Pipe(plot.WithStyle);
    }
}
