/*
 * Records a label-visibility setting for one customization target on plot definitions whose style
 * takes static customizations. Any other plot definition is returned unchanged. Otherwise the new
 * value is pushed onto the style's Visibility property, and the result is passed to the style and
 * then to the plot to rebuild them.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

public sealed class SetLabelVisibilityProcess : IProcess<IPlotDefinition, IPlotDefinition>
{
    public SetLabelVisibilityProcess(bool visible, IStaticCustomizationTarget target)
    {
        Visible = visible;
        Target = target ?? throw new ArgumentNullException(nameof(target));
    }

    public IStaticCustomizationTarget Target { get; }
    public bool Visible { get; }

    public IPlotDefinition Resolve(IPlotDefinition input)
    {
        if (input is not IStaticStylePlotDefinition plot) return input;

        return plot.Style.Visibility.Push(new StaticCustomization<bool>(Target, Visible))
            .Pipe(plot.Style.WithVisibility)
            .Pipe(plot.WithStyle);
    }
}
