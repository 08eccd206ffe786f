/*
 * Records a line dash style for one customization target on plot definitions whose style takes
 * static customizations. Before the push, the plot goes through RadarWebStyle.EnsureSeededForEdit.
 * Then the value is pushed onto LineDashStyle, and the style and the plot are rebuilt.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

public sealed class SetSeriesLineDashStyleProcess : IProcess<IPlotDefinition, IPlotDefinition>
{
    private readonly Line _dashStyle;
    private readonly IStaticCustomizationTarget _target;

    public SetSeriesLineDashStyleProcess(Line dashStyle, IStaticCustomizationTarget target)
    {
        _dashStyle = dashStyle;
        _target = target;
    }

    public IPlotDefinition Resolve(IPlotDefinition input)
    {
        if (input is not IStaticStylePlotDefinition plot) return input;
        // EnsureSeededForEdit may return a different plot. The push below reads Style from this
        // reassigned variable, so running it before the seeding step would build on the
        // pre-seeding style.
        plot = RadarWebStyle.EnsureSeededForEdit(plot, _target);

        return plot.Style.LineDashStyle.Push(new StaticCustomization<Line>(_target, _dashStyle))
            .Pipe(plot.Style.WithLineDashStyle)
            .Pipe(plot.WithStyle);
    }
}
