/*
 * Sets the tickmark position on one value axis, chosen by key, in any plot definition. It does not
 * filter by plot type. It finds the axis settings entry, swaps it for an updated copy and writes
 * the new collection back to the plot.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Enums;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

public sealed class SetValueAxisTickmarkPositionProcess : IProcess<IPlotDefinition, IPlotDefinition>
{
    private readonly TickmarkPosition _tickmarkPosition;
    private readonly ValueAxisKey _valueAxisKey;

    public SetValueAxisTickmarkPositionProcess(TickmarkPosition tickmarkPosition, ValueAxisKey valueAxisKey)
    {
        _tickmarkPosition = tickmarkPosition;
        _valueAxisKey = valueAxisKey;
    }

    public IPlotDefinition Resolve(IPlotDefinition plotDefinition)
    {
        var valueAxisSettings = plotDefinition.ValueAxisSettings;
        // Only the first entry whose key matches is used. If no entry matches, the plot definition
        // is returned unchanged.
        var valueAxis = valueAxisSettings.FirstOrDefault(x => x.Key == _valueAxisKey);

        if (valueAxis == null)
            return plotDefinition;

        // Replace swaps the found entry for a copy that carries the new position and returns a new
        // collection. The original settings on the input plot stay as they were.
        valueAxisSettings = valueAxisSettings.Replace(valueAxis, valueAxis.WithTickMarkPosition(_tickmarkPosition));

        return plotDefinition.WithValueAxisSettings(valueAxisSettings);
    }
}
