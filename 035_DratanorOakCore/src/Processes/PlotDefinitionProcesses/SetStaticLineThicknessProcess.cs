/*
 * Records a line thickness for one customization target on plot definitions whose style takes
 * static customizations. The same seeding step runs first. The value is then pushed onto
 * LineThickness, and the style and the plot are rebuilt.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

public sealed class SetStaticLineThicknessProcess : IProcess<IPlotDefinition, IPlotDefinition>
{
    private readonly IStaticCustomizationTarget _target;
    private readonly double _thickness;

    public SetStaticLineThicknessProcess(double thickness, IStaticCustomizationTarget target)
    {
        _thickness = thickness;
        _target = target;
    }

    public IPlotDefinition Resolve(IPlotDefinition input)
    {
        if (input is not IStaticStylePlotDefinition plot) return input;
        // The seeding step must come before the push, because the push reads Style from the plot
        // this call returns.
        plot = RadarWebStyle.EnsureSeededForEdit(plot, _target);

        return plot.Style.LineThickness.Push(new StaticCustomization<double>(_target, _thickness))
            .Pipe(plot.Style.WithLineThickness)
            .Pipe(plot.WithStyle);
    }
}
