/*
 * Records a marker size for one customization target on plot definitions whose style takes static
 * customizations. The value is pushed onto MarkerSize, and the style and the plot are rebuilt from
 * the result. Other plot definitions pass through unchanged.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

public sealed class SetSeriesMarkerSizeProcess : IProcess<IPlotDefinition, IPlotDefinition>
{
    private readonly double _size;
    private readonly IStaticCustomizationTarget _target;

    public SetSeriesMarkerSizeProcess(double size, IStaticCustomizationTarget target)
    {
        _size = size;
        // The size is stored without a range check. Only the target is checked for null.
        _target = target ?? throw new ArgumentNullException(nameof(target));
    }

    public IPlotDefinition Resolve(IPlotDefinition input)
    {
        if (input is not IStaticStylePlotDefinition plot) return input;

        return plot.Style.MarkerSize.Push(new StaticCustomization<double>(_target, _size))
            .Pipe(plot.Style.WithMarkerSize)
            .Pipe(plot.WithStyle);
    }
}
