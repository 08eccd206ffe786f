/*
 * Sets the major tick step of one value axis on a plot definition. It finds the axis by key in the
 * definition's value axis settings and writes the updated list back.
 */
using System;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Behavior.Processes;

public sealed class SetAxisMajorTickProcess : IProcess<IPlotDefinition, IPlotDefinition>
{
    private readonly ValueAxisKey _valueAxisKey;
    private readonly ModableValue<double> _value;

    public SetAxisMajorTickProcess(ValueAxisKey valueAxisKey, ModableValue<double> value)
    {
        _valueAxisKey = valueAxisKey;
        _value = value;
    }

    public IPlotDefinition Resolve(IPlotDefinition plotDefinition)
    {
        var axisSettings = plotDefinition.ValueAxisSettings;

        // Only the first axis with the key is used; if none matches, the definition is returned as
        // given.
        var valueAxis = axisSettings.FirstOrDefault(x => x.Key == _valueAxisKey);

        if (valueAxis is null)
        {
            return plotDefinition;
        }

        // Replace receives the found entry together with the result of WithMajorValue on it, and
        // the new list goes back through WithValueAxisSettings.
        axisSettings = axisSettings.Replace(valueAxis, valueAxis.WithMajorValue(_value));

        return plotDefinition.WithValueAxisSettings(axisSettings);
    }
}
