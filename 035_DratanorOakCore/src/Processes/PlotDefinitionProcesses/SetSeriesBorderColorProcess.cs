/*
 * Records a series border color for one customization target on plot definitions whose style takes
 * static customizations. Other plot definitions are returned unchanged. The color and target are
 * pushed as a single StaticCustomization onto the style's BorderColor property. The result is then
 * passed through WithBorderColor and WithStyle, which rebuilds the style and the plot.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

public sealed class SetSeriesBorderColorProcess : IProcess<IPlotDefinition, IPlotDefinition>
{
    private readonly IColorPointer _color;
    private readonly IStaticCustomizationTarget _target;

    public SetSeriesBorderColorProcess(IColorPointer color, IStaticCustomizationTarget target)
    {
        // Both arguments are checked for null up front, so Resolve never builds a customization
        // with a null color or target.
        _color = color ?? throw new ArgumentNullException(nameof(color));
        _target = target ?? throw new ArgumentNullException(nameof(target));
    }

    public IPlotDefinition Resolve(IPlotDefinition input)
    {
        if (input is not IStaticStylePlotDefinition plot) return input;

        return plot.Style.BorderColor.Push(new StaticCustomization<IColorPointer>(_target, _color))
            .Pipe(plot.Style.WithBorderColor)
            .Pipe(plot.WithStyle);
    }
}
