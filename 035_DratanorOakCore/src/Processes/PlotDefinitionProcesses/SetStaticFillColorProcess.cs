/*
 * Records a fill color for one customization target on plot definitions whose style takes static
 * customizations. Each plot first goes through RadarWebStyle.EnsureSeededForEdit. The color is
 * then pushed onto the FillColor property, and the result is passed through WithFillColor and
 * WithStyle. Other plot definitions are returned unchanged.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

public sealed class SetStaticFillColorProcess : IProcess<IPlotDefinition, IPlotDefinition>
{
    private readonly IColorPointer _color;
    private readonly IStaticCustomizationTarget _target;

    public SetStaticFillColorProcess(IColorPointer color, IStaticCustomizationTarget target)
    {
        _color = color ?? throw new ArgumentNullException(nameof(color));
        _target = target ?? throw new ArgumentNullException(nameof(target));
    }

    public IPlotDefinition Resolve(IPlotDefinition input)
    {
        if (input is not IStaticStylePlotDefinition plot) return input;
        // The plot is reassigned before Style is read on the next line. The push therefore works
        // on whatever style EnsureSeededForEdit returned, not on the input's style.
        plot = RadarWebStyle.EnsureSeededForEdit(plot, _target);
        return plot.Style.FillColor.Push(new StaticCustomization<IColorPointer>(_target, _color))
            .Pipe(plot.Style.WithFillColor)
            .Pipe(plot.WithStyle);
    }
}
